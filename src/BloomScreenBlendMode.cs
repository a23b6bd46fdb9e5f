/// <summary>
/// Two blend choices for bloom: Screen is zero, Add is one.
/// </summary>
public enum BloomScreenBlendMode { 
	Screen,
	Add
};
