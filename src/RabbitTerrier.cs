/*
 * A hiding spot that reports whether the player is near and keeps an attractivity score set by the
 * rabbit each frame. It hides or reveals the rabbit when its occupied flag changes. occupationTime
 * fills while the terrier is occupied and drains afterwards, blocking reuse until it is empty.
 */
using UnityEngine;

public class RabbitTerrier : MonoBehaviour
{
    public PlayerController Player;
    public RabbitBehaviour rabbit;
    public bool containRabbit;
    public float occupationTime;
    public float playerDetectionRange;
    private bool distanceCalcDoneThisFrame = false;
    private bool playerNear = false;
    public float distanceToRabbit;
    private const float timeInTerrier = 2f;

    public float attractivity;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        distanceCalcDoneThisFrame = false;
        // Fills at 1 per second while occupied and drains at 0.25 per second, clamped to 0–2, so a
        // full terrier takes 8 seconds to empty.
        occupationTime = Mathf.Clamp(occupationTime + Time.deltaTime * (containRabbit ? 1 : -0.25f), 0f, timeInTerrier);
    }

    public bool IsPlayerNear()
    {
        // The range test runs at most once per frame; Update clears the flag.
        if (!distanceCalcDoneThisFrame)
        {
            playerNear = (Player.transform.position - transform.position).sqrMagnitude <= (playerDetectionRange * playerDetectionRange);
            distanceCalcDoneThisFrame = true;
        }
        return playerNear;
    }

    public void SetAttractivity(float value)
    {
        // Rejected while still draining after the rabbit left, or once the rabbit has stayed the
        // full 2 seconds.
        if ((containRabbit == false && occupationTime > 0) || (containRabbit == true && occupationTime >= timeInTerrier))
            attractivity = -1f;
        else
            attractivity = value;
    }

    public void ContainRabbit(bool value)
    {
        if (containRabbit == value)
            return;

        if (value)
            OnRabbitEnter();
        else
            OnRabbitExit();

        containRabbit = value;
    }

    public void OnRabbitEnter()
    {
        rabbit.Hide();
    }

    public void OnRabbitExit()
    {
        rabbit.Reveal();
    }

    public static implicit operator Vector3(RabbitTerrier rab)
    {
        return rab.transform.position;
    }


}
