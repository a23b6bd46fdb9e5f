/// <summary>
/// Three lens flare styles; Combined is the third, value two.
/// </summary>
public enum LensflareStyle34 { 
	Ghosting,
	Anamorphic,
	Combined
}
