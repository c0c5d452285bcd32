/*
 * Converts a Z position into a linear falloff factor and into that factor's reciprocal for
 * display.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RenriraHelper {
    public static float minPosZ = 2f;
    public static float maxPosZ = 100f;
    public static float maxDistZToDisplay = 200f;

    public static float GetDistRatioFactor(float _actualPosZ) {
        return Mathf.Lerp(1f, 0f, _actualPosZ / RenriraHelper.maxPosZ);
    }

    public static float GetDistZToDisplay(float _actualPosZ) {
        float distRatioFactor = GetDistRatioFactor(_actualPosZ);
        // For z = 50 the factor is 0.5 and this returns 2; from maxPosZ on the factor is 0 and the
        // float division gives infinity.
        return 1f / distRatioFactor;
    }
}
