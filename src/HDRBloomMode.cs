/// <summary>
/// Three-state choice: Auto, On or Off, numbered zero to two.
/// </summary>
public enum HDRBloomMode { 
	Auto, 
	On, 
	Off 
};
