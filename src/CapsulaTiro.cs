/*
 * Animates an ejected shell casing. Each enable gives it a random velocity within the vertical and
 * horizontal limits, and it plays its impact sound only on the first collision after each enable.
 */
using Photon.Pun;
using UnityEngine;

public class CapsulaTiro : MonoBehaviour
{
    public Rigidbody rb;

    public float forcaVertical = 2f;
    public float forcaHorizontal = 4f;

    bool jaColidiu = false;

    private void OnEnable()
    {
        float forcaY = Random.Range(-forcaVertical, forcaVertical);
        float forcaX = Random.Range(-forcaHorizontal, forcaHorizontal);
        float forcaZ = Random.Range(-forcaHorizontal, forcaHorizontal);
        Vector3 forca = new Vector3(forcaX, forcaY, forcaZ);

        rb.velocity = forca;
        jaColidiu = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!jaColidiu)
        {
            SoundManager.Instance.PlaySFXAt(40, transform.position, 1f, 1f, 0.1f, 1f, 1f);
            jaColidiu = true;
        }
    }
}
