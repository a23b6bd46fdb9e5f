/// <summary>
/// Two tweak levels: Basic is zero, Complex is one.
/// </summary>
public enum TweakMode34 { 
	Basic, 
	Complex
}
