/// <summary>
/// Seven named modes, numbered zero to six in declaration order.
/// </summary>
public enum AAMode { FXAA2, FXAA3Console, FXAA1PresetA, FXAA1PresetB, NFAA, SSAA, DLAA };
