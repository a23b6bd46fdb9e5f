/*
 * Fades the rendered screen to a colour and back. BeginEffect sets the colour and ramps a blend
 * value from 0 to 1 over the given time. The component then stays enabled, holding the colour,
 * until EndEffect ramps it back over the same time and disables it. Update advances the blend and
 * fires each callback once. OnRenderImage hands the blend to the shader, inverted during the fade
 * back. OnDisable destroys the material; Unity's null check then treats it as gone, so BeginEffect
 * works again.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ScreenToColorEffect : MonoBehaviour {
    public static float RunTime = 1.0f;
    public delegate void CallBack();
    CallBack _callBack;


    public Shader curShader;
    private Material curMaterial;
    [Range(0.0f, 1.0f)]
    public float grayScaleAmout = 1f;
    float nowlerpTime;
    bool fadeToColor = false;
    public float Lerptime = 0;
    
    /// <summary>
    /// Created on first use and hidden from the scene and saving; OnDisable releases it.
    /// </summary>
    Material material {
        get {
            if (curMaterial == null) {
                curMaterial = new Material(curShader);
                curMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return curMaterial;
        }
    }


    void Awake() {

    }
    void Start() {
        if (!SystemInfo.supportsImageEffects) {
            enabled = false;
        }

        if (!curShader || !curShader.isSupported) {
            enabled = false;
        }
        
    }

    public bool IsFinished {
        get {
            return (enabled && grayScaleAmout >= 1f) || !enabled;
        }
    }

    /// <summary>
    /// Returns false while the material exists, which means until the previous effect has disabled
    /// the component.
    /// </summary>
    public bool BeginEffect(Color color,float time, CallBack callBack) {
        if (curMaterial != null) {
            Debug.Log("has begin color effect");
            return false;
        }

        enabled = true;
        nowlerpTime = 0f;
        grayScaleAmout = 0.0f;
        Lerptime = time;
        material.SetColor("_Color", color);
        _callBack = callBack;
        fadeToColor = true;
        return true;
    }

    /// <summary>
    /// Works only after BeginEffect has run and before another EndEffect. It keeps Lerptime from
    /// BeginEffect, so the fade back takes the same time.
    /// </summary>
    public bool EndEffect(CallBack callBack) {
        if (curMaterial == null)
            return false;
        if (fadeToColor) {
            nowlerpTime = 0.0f ;
            enabled = true;
            grayScaleAmout = 0.0f;
            _callBack = callBack;
            fadeToColor = false;
            return true;
        }
        return false;
    }
    /// <summary>
    /// With Lerptime 2, at 0.5 s the blend is 0.25. The Begin callback fires after 3 s; the End
    /// callback fires when the blend reaches 1.
    /// </summary>
    void Update() {
        nowlerpTime += Time.deltaTime;
        grayScaleAmout = Mathf.Clamp01(nowlerpTime / Lerptime);
        // Fires once: one second after the fade to colour completes, or as the fade back
        // completes.
        if ((nowlerpTime > Lerptime + 1.0f || (!fadeToColor && grayScaleAmout >= 1f)) && _callBack != null) {
            CallBack callBack = _callBack;
            _callBack = null;
            callBack();
        }
        if (!fadeToColor && grayScaleAmout >= 1f) {
            Lerptime = 0;
            enabled = false;
        }
        
    }

    void OnRenderImage(RenderTexture source, RenderTexture target) {
        if (curShader != null) {
            // The value is overwritten in place, but Update recomputes it before the next render.
            // At a blend of 0.25 the shader gets 0.75.
            if (!fadeToColor)
                grayScaleAmout = 1f - grayScaleAmout;
            material.SetFloat("_gryAlpha", grayScaleAmout);
            Graphics.Blit(source, target, material);

        }
        else {
            Graphics.Blit(source, target);
        }
    }
    void OnDisable() {
        if (curMaterial) {
            DestroyImmediate(curMaterial);
        }
    }

}
