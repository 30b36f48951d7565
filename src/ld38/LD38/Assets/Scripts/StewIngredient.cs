public enum StewIngredient
{
	Water,
	Coal,
	Carrot,
	Salt,
	Flavor
}
