// A bat released from the level 3 ink vat: starts flying instead of hanging (EnemyBat.Start); the drill cut-scene removes it.
public class EnemyVatBat : EnemyBat
{
}
