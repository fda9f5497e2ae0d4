/// <summary>
/// Seven particle effect kinds, valued 0 through 6 in declared order.
/// </summary>
public enum ParticleType
{
	Tree,
	BulletSmoke,
	Spark,
	Explosion,
	RocketSmoke,
	SprayOfWater,
	ItemBeHitParticle
}
