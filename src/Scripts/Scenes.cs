public enum Scenes
{
	StartUp,
	TitleScreen,
	LoadingScreen,
	Game
}
