/*
 * Publishes this component through static mInstance once Unity calls Start.
 */
using UnityEngine;

public class GameRoot : MonoBehaviour
{
    public static GameRoot mInstance;

    void Start()
    {
        mInstance = this;
    }

}
