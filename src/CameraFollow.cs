/*
 * Keeps a camera rig centred over the players and, in co-op, sizes its child orthographic camera
 * so every player fits on screen. Start records the rig's horizontal offset from playersParent and
 * snaps it over the first object tagged "Player". Each unpaused FixedUpdate then calls Move, which
 * refreshes m_DesiredPosition before damping toward it. Zoom reads that same m_DesiredPosition, so
 * it has to run after Move. SetStartPositionAndSize applies both results at once, with no
 * smoothing.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float smoothing = 5f;
    public float m_DampTime = 0.2f;
    public float m_ScreenEdgeBuffer = 4f;
    public float m_MinSize = 9f;
    public float m_MaxSize = 12f;
    public Transform playersParent;

    /// <summary>
    /// Horizontal displacement of the rig from playersParent, added to the players' average each
    /// frame; its y is zeroed in Start, so height comes only from the rig itself.
    /// </summary>
    private Vector3 offset;
    private Transform alvo;
    private Camera m_Camera;
    /// <summary>
    /// Velocity state for the SmoothDamp calls; it must persist between frames for the damping to
    /// stay continuous.
    /// </summary>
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
        // Example: rig at (0, 10, -8) and playersParent at (0, 0, 0) give an offset of (0, 0, -8).
        offset.y = 0;

        transform.position = new Vector3(alvo.position.x, transform.position.y, alvo.position.z) + offset;
    }

    private void FixedUpdate()
    {
        if (GameManager.JogoPausado || GameManager.gameOver) return;

        Move();
        // Runs after Move so FindRequiredSize measures against this frame's desired position.
        if (GameManager.Instance.Coop)
            Zoom();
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

        for (int i = 0; i < GameManager.Instance.jogadores.Length; i++)
        {
            // With every slot null, averagePos stays zero and the rig heads to the world origin
            // plus offset.
            if (GameManager.Instance.jogadores[i] == null) continue; // Considera lobby online

            averagePos += GameManager.Instance.jogadores[i].transform.position;
            numTargets++;
        }
        if (numTargets > 0)
            averagePos /= numTargets;

        // Keeps the current height, so SmoothDamp only ever moves the rig horizontally.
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
        // Both points are taken into the rig's local space, so x and y are measured along the
        // camera's own screen axes.
        Vector3 desiredLocalPos = transform.InverseTransformPoint(m_DesiredPosition);

        float size = 0f;

        for (int i = 0; i < GameManager.Instance.jogadores.Length; i++)
        {
            if (GameManager.Instance.jogadores[i] == null) continue; // Considera lobby online
            
            Vector3 targetLocalPos = transform.InverseTransformPoint(GameManager.Instance.jogadores[i].transform.position);

            Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

            size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));

            // orthographicSize is half the view height, so horizontal spread is divided by aspect;
            // a player 16 units to the side at 16:9 needs a size of 9.
            size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / m_Camera.aspect);
        }

        size += m_ScreenEdgeBuffer;

        // Example: a largest extent of 6 plus a buffer of 4 gives 10, which stays inside 9..12; an
        // extent of 10 would give 14, clamped to 12.
        size = Mathf.Clamp(size, m_MinSize, m_MaxSize);

        return size;
    }

    public void SetStartPositionAndSize()
    {
        FindAveragePosition();

        transform.position = m_DesiredPosition;

        m_Camera.orthographicSize = FindRequiredSize();
    }
}
