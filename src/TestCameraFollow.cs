/*
 * Single-target camera follow. Start records the horizontal offset from playersParent and snaps
 * the rig over the first object tagged "Player". Each unpaused FixedUpdate then smooth-damps
 * toward that target's x and z plus the offset, at the rig's own height. SetStartPositionAndSize
 * snaps the position and sets the orthographic size without smoothing.
 */
using UnityEngine;

public class TestCameraFollow : MonoBehaviour
{
    public float smoothing = 5f;
    public float m_DampTime = 0.2f;
    public float m_ScreenEdgeBuffer = 4f;
    public float m_MinSize = 9f;
    public float m_MaxSize = 12f;
    public Transform playersParent;

    private Vector3 offset;
    private Transform alvo;
    private Camera m_Camera;
    private float m_ZoomSpeed;
    private Vector3 m_MoveVelocity;
    private Vector3 m_DesiredPosition;

    private void Awake()
    {
        m_Camera = GetComponentInChildren<Camera>();
    }

    private void Start()
    {
        // Indexing [0] throws when no object carries the "Player" tag.
        alvo = GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<Transform>();

        offset = transform.position - playersParent.position;
        // Zeroing y keeps the offset horizontal, so height is never taken from playersParent.
        offset.y = 0;

        transform.position = new Vector3(alvo.position.x, transform.position.y, alvo.position.z) + offset;
    }

    private void FixedUpdate()
    {
        if (GameManager.JogoPausado) return;

        Move();
    }

    private void Move()
    {
        FindAveragePosition();
        transform.position = Vector3.SmoothDamp(transform.position, m_DesiredPosition, ref m_MoveVelocity, m_DampTime);
    }

    private void FindAveragePosition()
    {
        Vector3 averagePos = new Vector3();
        int numTargets = 0;

        averagePos += alvo.position;
        if (numTargets > 0)
            averagePos /= numTargets;

        // Keeps the current height, so movement stays horizontal.
        averagePos.y = transform.position.y;

        m_DesiredPosition = averagePos + offset;
    }

    private void Zoom()
    {
        float requiredSize = FindRequiredSize();
        m_Camera.orthographicSize = Mathf.SmoothDamp(m_Camera.orthographicSize, requiredSize, ref m_ZoomSpeed, m_DampTime);
    }

    private float FindRequiredSize()
    {
        Vector3 desiredLocalPos = transform.InverseTransformPoint(m_DesiredPosition);

        float size = 0f;

        Vector3 targetLocalPos = transform.InverseTransformPoint(alvo.transform.position);

        // The desired point is the target plus offset at the rig's height, so this difference
        // depends on the offset and on the target's height relative to the rig, not on where the
        // target walks, while the rig keeps its rotation.
        Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

        size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));

        size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / m_Camera.aspect);


        size += m_ScreenEdgeBuffer;

        // Example: an extent of 3 plus a buffer of 4 gives 7, raised to the minimum of 9.
        size = Mathf.Clamp(size, m_MinSize, m_MaxSize);

        return size;
    }

    public void SetStartPositionAndSize()
    {
        // FindAveragePosition must run first, because both the snap and FindRequiredSize read
        // m_DesiredPosition.
        FindAveragePosition();

        transform.position = m_DesiredPosition;

        m_Camera.orthographicSize = FindRequiredSize();
    }
}
