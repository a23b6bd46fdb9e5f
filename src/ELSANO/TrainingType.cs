/*
 * Training kinds start at one, so zero matches no named value.
 */
namespace ELSANO
{
	public enum TrainingType
	{
		Run = 1,
		Swim
	}
}
