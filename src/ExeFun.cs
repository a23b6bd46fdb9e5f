/// <summary>
/// Callback signature that takes an ELSANO.Room and returns nothing.
/// </summary>
public delegate void ExeFun(ELSANO.Room r);
