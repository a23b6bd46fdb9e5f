/// <summary>
/// How sub-items get picked: not at all, randomly, in sequence, or several at once.
/// </summary>
public enum AudioPickSubItemMode
{ 
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously
}
