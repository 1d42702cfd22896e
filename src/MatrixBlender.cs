/*
 * Animates a camera's projection matrix toward a target by lerping all 16 entries, one step per
 * frame, over a duration. BlendToMatrix stops any running blend and starts from the camera's
 * current matrix.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class MatrixBlender : MonoBehaviour
{

    public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
    {
        Matrix4x4 ret = new Matrix4x4();
        for (int i = 0; i < 16; i++)
            ret[i] = Mathf.Lerp(from[i], to[i], time);
        return ret;
    }

    IEnumerator LerpFromTo(Matrix4x4 src, Matrix4x4 dest, float duration, string to)
    {
        float startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            GetComponent<Camera>().projectionMatrix = MatrixLerp(src, dest, (Time.time - startTime) / duration);
            yield return 1;
        }
        GetComponent<Camera>().projectionMatrix = dest;
        // "persp" ends with ResetProjectionMatrix, so the camera returns to the projection Unity
        // computes from its own settings.
        if (to == "persp")
        {
            GetComponent<Camera>().ResetProjectionMatrix();
        }
    }

    public Coroutine BlendToMatrix(Matrix4x4 targetMatrix, float duration, string to)
    {
        StopAllCoroutines();
        return StartCoroutine(LerpFromTo(GetComponent<Camera>().projectionMatrix, targetMatrix, duration, to));
    }
}
