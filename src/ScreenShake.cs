/*
 * Holds shake settings and passes them to the EZCameraShake CameraShaker singleton. A magnitude of
 * zero disables the shake: both start methods return null instead, and StopShake ignores a null
 * instance, so callers can pass the result straight back.
 */
using UnityEngine;

[System.Serializable]
public class ScreenShake
{

    public float magnitude = 0.5f;
    public float roughness = 0.6f;
    public float fadeInTime = 0.2f;
    public float fadeOutTime = 0.2f;

    //Shake Once
    public EZCameraShake.CameraShakeInstance ShakeOnce()
    {
        if(magnitude == 0f)
        {
            return null;
        }
        return EZCameraShake.CameraShaker.Instance.ShakeOnce(this.magnitude, this.roughness, this.fadeInTime, this.fadeOutTime);
    }

    //Start Shake
    public EZCameraShake.CameraShakeInstance StartShake()
    {
        if (magnitude == 0f)
        {
            return null;
        }
        return EZCameraShake.CameraShaker.Instance.StartShake(this.magnitude, this.roughness, this.fadeInTime);
    }

    //Stop Shake
    public void StopShake(EZCameraShake.CameraShakeInstance shakeInstance)
    {
        if (shakeInstance != null)
        {
            // Fades out over fadeOutTime rather than stopping at once.
            shakeInstance.StartFadeOut(this.fadeOutTime);
        }
    }

}
