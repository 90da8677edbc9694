/*
 * Runs a scripted village scene as a step machine. Launch takes control away from the player and
 * sets the first step. Update then fires a one-off entry handler whenever step changes, plus a
 * per-frame handler for the current step. Villagers, the child and a stone are pooled inactive at
 * Awake and placed on an arc around this object. Most steps advance with step++, so the enum order
 * is part of the flow. The public OnRoarMethod and OnAttackMethod jump straight to Roaring or
 * Attacking, and both paths run through VillagersFlee to Ended, which gives control back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Audio;

public class VillageEncounter : MonoBehaviour
{
    [Header("Parameters")]
    public int numberOfVillagers = 7;
    /// <summary>
    /// Villager slots are spread from arcAngleStart over arcAngle degrees, at radius arcSize around
    /// this object; see GetCircledPos.
    /// </summary>
    [Range(0f, 360f)]
    public float arcAngleStart = 0;
    [Range(0f, 360f)]
    public float arcAngle = 180;
    public float arcSize = 5f;
    public float villagerPositionRandom = 0.5f;
    /// <summary>
    /// This radius is used twice: to scatter the pool around the spawn point when it is built, and
    /// as the distance at which fleeing villagers and the child are switched off.
    /// </summary>
    public float SpawnPointRandom = 3f;
    public Transform villagersSpawnPoint;

    /// <summary>
    /// Order matters: PlayerApproach, VillagersApproach, VillagerStoning and VillagersFlee finish
    /// with step++, which moves to the next entry.
    /// </summary>
    public enum EncounterStep
    {
        Disabled,
        PlayerApproach,
        VillagersApproach,
        VillagerStoning,
        WaitInteractor,
        Roaring,
        Attacking,
        VillagersFlee,
        Ended
    }

    /// <summary>
    /// Both timers count down every frame from values set by entry handlers or the choice methods.
    /// Each Once flag makes a threshold action fire a single time and is cleared on every step
    /// change.
    /// </summary>
    float timer;
    bool timerOnce;
    float secondaryTimer;
    bool secondaryTimerOnce;
    bool initialized;

    [Header("Callbacks")]
    public UnityEvent OnStart;
    public UnityEvent OnPlayerArrived;
    public UnityEvent OnVillagersArrived;
    public UnityEvent OnChoiceAppear;
    public UnityEvent OnAttack;
    public UnityEvent OnRoar;


    [Header("References")]
    public CharacterMotor player;
    Animator playerAnimator;
    PlayerController playerController;

    public GameObject[] villagersPrefabs;
    public GameObject childPrefab;
    public GameObject stonePrefab;

    public Interactable interactableRoarAttack;

    CharacterMotor[] villagerPool;
    CharacterMotor child;
    Rigidbody throwingStone;
    Animator[] villagerAnimators;
    Animator childAnimator;
    /// <summary>
    /// Per-villager countdown, sharing its index with villagerPool and villagerAnimators. While the
    /// crowd threatens, it holds the seconds until the next random animation; once fleeing, it
    /// holds marker values (see VillagersFlee).
    /// </summary>
    float[] villagersTimers;

    public AudioClip AngerCrowdSound;
    public AudioMixerGroup AngerGroup;

    //Roar
    public AudioClip roarSound;
    public AudioMixerGroup roarGroup;

    [Header("Debug")]
    public EncounterStep step;
    /// <summary>
    /// Holds the last step whose entry handler has run; it is compared with step each frame to
    /// detect changes.
    /// </summary>
    EncounterStep previousStep;

    bool roarEnded;
    bool kidStoned;

    /// <summary>
    /// Sets editor-time defaults. It finds the Player-tagged object when no player is set and keeps
    /// arcSize and villagerPositionRandom non-negative and numberOfVillagers at least 1. It also
    /// creates a spawn-point child at this object's position if none is assigned.
    /// </summary>
    private void OnValidate()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMotor>();
        }

        if (arcSize < 0f)
            arcSize = 0f;

        if (villagerPositionRandom < 0)
            villagerPositionRandom = 0f;

        if (numberOfVillagers < 1)
            numberOfVillagers = 1;

        if (villagersSpawnPoint == null)
        {
            villagersSpawnPoint = new GameObject(name + "_spawnPoint").transform;
            villagersSpawnPoint.SetParent(transform);
            villagersSpawnPoint.position = transform.position;
        }
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Guarded by initialized, so calling it before Awake, or twice, builds the pool only once.
    /// Needs player to be set, since it reads the Animator and PlayerController from it.
    /// </summary>
    public void Init()
    {
        if (initialized)
            return;

        initialized = true;

        playerAnimator = player.GetComponent<Animator>();
        playerController = player.GetComponent<PlayerController>();

        CreatePool();
    }

    /// <summary>
    /// Timers are decremented before the step check, so a value set by an entry handler is first
    /// reduced on the next frame. Both the entry handler and the per-step handler run in the frame
    /// the step changes.
    /// </summary>
    void Update()
    {
        timer -= Time.deltaTime;
        secondaryTimer -= Time.deltaTime;

        if (step != previousStep)
        {
            switch (step)
            {
                case EncounterStep.Disabled:
                    break;
                case EncounterStep.PlayerApproach:
                    OnPlayerApproach();
                    break;
                case EncounterStep.VillagersApproach:
                    OnVillagersApproach();
                    break;
                case EncounterStep.VillagerStoning:
                    OnVillagerStoning();
                    break;
                case EncounterStep.WaitInteractor:
                    OnWaitInteractor();
                    break;
                case EncounterStep.VillagersFlee:
                    OnVillagersFlee();
                    break;
       
                case EncounterStep.Ended:
                    OnEnded();
                    break;
                default:
                    break;
            }
            // Recording the step only after the switch lets OnVillagersFlee still see the step
            // being left in previousStep.
            previousStep = step;
            timerOnce = false;
            secondaryTimerOnce = false;
        }

        switch (step)
        {
            case EncounterStep.Disabled:
                break;
            case EncounterStep.PlayerApproach:
                PlayerApproach();
                break;
            case EncounterStep.VillagersApproach:
                VillagersApproach();
                break;
            case EncounterStep.VillagerStoning:
                VillagerStoning();
                break;
            case EncounterStep.WaitInteractor:
                WaitInteractor();
                break;
            case EncounterStep.Roaring: //Don't call method update since it's specific to Roar method
                Roar();
                break;
            case EncounterStep.Attacking: //No call method either
                Attack();
                break;
            case EncounterStep.VillagersFlee:
                VillagersFlee();
                break;

            case EncounterStep.Ended:
                Ended();
                break;
            default:
                break;
        }
    }

    void OnPlayerApproach()
    {
        // Gives the player the arc centre with the slot at numberOfVillagers / 2 as look target
        // (slot 3 of 7). PlayerApproach then waits on player.atDestination.
        Vector3 villagerPos = GetCircledPos(numberOfVillagers / 2);
        player.SetPositionAndLookAt(transform.position, villagerPos);

        OnStart.Invoke();
    }

    /// <summary>
    /// Activates the pooled villagers and child and gives one random villager the looping crowd
    /// sound. Villagers get their slots after 0.5 s, and the player kneels after 4 s (see
    /// VillagersApproach).
    /// </summary>
    void OnVillagersApproach()
    {
        secondaryTimer = 0.5f;
        timer = 4f;
        playerAnimator.SetTrigger("LookAround");

        AddAudioSourceToRandomVillager();

        for (int i = 0; i < villagerPool.Length; i++)
        {
            villagerPool[i].gameObject.SetActive(true);

            Vector3 villagerPos = GetCircledPos(i) + new Vector3(Random.insideUnitCircle.x, 0, Random.insideUnitCircle.y) * villagerPositionRandom;

            villagerAnimators[i].SetBool("Threatening", true);
        }

        child.gameObject.SetActive(true);

        OnPlayerArrived.Invoke();
    }
    void OnVillagerStoning()
    {
        // The crowd keeps up its random animations for 5 s before the choice appears.
        timer = 5f;

        OnVillagersArrived.Invoke();
    }

    void OnWaitInteractor()
    {
        interactableRoarAttack.gameObject.SetActive(true);

        OnChoiceAppear.Invoke();
    }

    public void OnRoarMethod()
    {
        // Sets its own timer because Roaring has no entry handler. The roar sound follows 1.2 s
        // later in Roar.
        timer = 1.2f;
        playerAnimator.SetTrigger("Roar");
        step = EncounterStep.Roaring;

        OnRoar.Invoke();
    }
    public void OnAttackMethod()
    {
        // The stone leaves the hand 4 s after the throw trigger, and the child reacts 0.15 s after
        // that (secondaryTimer 4.15 s).
        timer = 4f;
        secondaryTimer = 4.15f;
        playerAnimator.SetTrigger("Throw");
        step = EncounterStep.Attacking;

        OnAttack.Invoke();
    }

    void OnVillagersFlee()
    {
        // Each villager starts fleeing after its own random delay of 0 to 0.5 s.
        for (int i = 0; i < villagerPool.Length; i++)
        {
            villagersTimers[i] = Random.Range(0f, 0.5f);
        }
        // The child is sent to the spawn point only when the step being left is not Attacking;
        // after a throw it keeps its place.
        if (previousStep != EncounterStep.Attacking)
            child.SetPositionAndRotationDestination(villagersSpawnPoint);
    }

    /// <summary>
    /// Undoes Launch: hides the choice, returns control to the player and retracts the cinematic
    /// bars.
    /// </summary>
    void OnEnded()
    {
        interactableRoarAttack.gameObject.SetActive(false);
        playerController.TogglePlayerInteractivity(true);
        CinematicBars.cinematicBars.SetReveal(false);
    }

    void PlayerApproach()
    {
        if (player.atDestination)
        {
            step++;
        }
    }

    void VillagersApproach()
    {     
        // After 0.5 s, each villager gets its arc slot jittered by up to villagerPositionRandom,
        // and everyone faces the centre.
        if (secondaryTimer <= 0 && !secondaryTimerOnce)
        {
            secondaryTimerOnce = true;

            for (int i = 0; i < villagerPool.Length; i++)
            {
                Vector3 villagerPos = GetCircledPos(i) + new Vector3(Random.insideUnitCircle.x, 0, Random.insideUnitCircle.y) * villagerPositionRandom;
                villagerPool[i].SetPositionAndLookAt(villagerPos, transform.position);
            }

            // The child stands midway between slots n/2 and n/2+1, for example between slots 3 and
            // 4 for 7 villagers.
            Vector3 childPos = (GetCircledPos(numberOfVillagers / 2) + GetCircledPos(numberOfVillagers / 2 + 1)) / 2;
            child.SetPositionAndLookAt(childPos, transform.position);
        }
        if (timer <= 0 && !timerOnce)
        {
            playerAnimator.SetTrigger("Kneel");
            timerOnce = true;
        }

        bool allReachedDestination = true;

        // Without this, the step could end before the villagers have been given their arc slots.
        if (!secondaryTimerOnce)
            allReachedDestination = false;

        for (int i = 0; i < villagerPool.Length; i++)
        {
            if (!villagerPool[i].atDestination)
            {
                allReachedDestination = false;
            }
            else
            {
                villagersTimers[i] -= Time.deltaTime;
                if (villagersTimers[i] <= 0)
                {
                    // The int overload of Random.Range excludes its maximum, so this is always 2 s
                    // between animation picks.
                    villagersTimers[i] = Random.Range(2, 3);
                    ChooseAnim(i);
                }
            }
        }

        if (allReachedDestination)
        {
            step++;
        }
    }

    /// <summary>
    /// Keeps the random villager animations going until the 5 s set in OnVillagerStoning run out.
    /// </summary>
    void VillagerStoning()
    {
        for (int i = 0; i < villagerPool.Length; i++)
        {
            villagersTimers[i] -= Time.deltaTime;
            if (villagersTimers[i] <= 0)
            {
                villagersTimers[i] = Random.Range(2, 3);
                ChooseAnim(i);
            }
        }

        if (timer <= 0)
            step++;
    }

    void WaitInteractor()
    {
        //Interac waiting for interaction
    }

    /// <summary>
    /// Waits out the 1.2 s from OnRoarMethod, plays the roar through AudioManager and starts the
    /// flight.
    /// </summary>
    void Roar()
    {
        if (timer > 0f)
            return;

        AudioManager.instance.PlaySoundGlobal(roarSound, roarGroup);
        step = EncounterStep.VillagersFlee;
    }

    void Attack()
    {
        if (timer <= 0 && !timerOnce)
        {
            timerOnce = true;
            // The stone is placed at the player's right-hand bone and pushed with an impulse of 10
            // along the player-to-child direction.
            throwingStone.position = playerAnimator.GetBoneTransform(HumanBodyBones.RightHand).position;
            throwingStone.gameObject.SetActive(true);
            throwingStone.AddForce((child.transform.position - player.transform.position).normalized * 10f, ForceMode.Impulse); 
        }

        if (secondaryTimer <= 0 && !secondaryTimerOnce)
        {
            childAnimator.SetTrigger("Stoned");
            // Changing step here ends Attacking in this same frame, so this branch cannot fire
            // twice.
            step = EncounterStep.VillagersFlee;
        }
    }

    /// <summary>
    /// villagersTimers[i] doubles as a state marker. A positive value means the villager is still
    /// waiting. The first negative value starts the run to the spawn point and is replaced by
    /// -1500. Once another full second has been subtracted (below -1501), Scared is set and the
    /// value jumps to -11000, so neither branch fires again. Example: a 0.3 s delay starts the run
    /// after 0.3 s and the scared animation about 1 s later.
    /// </summary>
    void VillagersFlee()
    {
        bool allReachedDestination = true;
        for (int i = 0; i < villagerPool.Length; i++)
        {
            villagersTimers[i] -= Time.deltaTime;
            if (villagersTimers[i] < 0)
            {
                if (villagersTimers[i] > -1000)
                {
                    villagersTimers[i] = -1500;
                    villagerPool[i].SetPositionAndRotationDestination(villagersSpawnPoint);
                }
            }
            else
            {
                allReachedDestination = false;
                continue;
            }

            if (villagersTimers[i] < -1501 && villagersTimers[i] > -10000)
            {
                villagersTimers[i] = -11000;
                villagerAnimators[i].SetBool("Scared", true);
            }

            // A villager is switched off once it is within SpawnPointRandom of the spawn point or
            // at its destination.
            if (Vector3.Distance(villagerPool[i].transform.position, villagersSpawnPoint.position) < SpawnPointRandom)
            {
                villagerPool[i].gameObject.SetActive(false);
            }
            else
            {
                if (!villagerPool[i].atDestination)
                {
                    allReachedDestination = false;
                }
                else
                {
                    villagerPool[i].gameObject.SetActive(false);
                }
            }
        }
        // The child must also be near the spawn point or at its destination before the scene can
        // end.
        if (Vector3.Distance(child.transform.position, villagersSpawnPoint.position) < SpawnPointRandom)
        {
            child.gameObject.SetActive(false);
        }
        else
        {
            if (!child.atDestination)
                allReachedDestination = false;
        }
        


        if (allReachedDestination)
            step++;
    }

    void Ended()
    {

    }

    /// <summary>
    /// Entry point of the scene: locks player input, shows the cinematic bars and starts the step
    /// machine. It relies on Init having run, which Awake does.
    /// </summary>
    public void Launch()
    {
        playerController.TogglePlayerInteractivity(false, false);
        CinematicBars.cinematicBars.SetReveal(true);
        step = EncounterStep.PlayerApproach;
    }

    void ChooseAnim(int index)
    {
        // Rolls 0, 1 or 2, since the int maximum is excluded. Only 0 fires Throw, so about one
        // pick in three throws.
        int anim = Random.Range(0, 3);
        Animator anima = villagerPool[index].GetComponent<Animator>();
        switch (anim)
        {
            case 0:
                anima.SetTrigger("Throw");
                break;
            case 1:
                //Acclamer
                break;
            case 2:
                //EtrePerdu
                break;
            default:
                break;
        }
    }
    #region Useful methods
    /// <summary>
    /// Instantiates numberOfVillagers villagers from randomly chosen prefabs, plus the child and
    /// one stone, all as children of this object. They start inactive and scattered within
    /// SpawnPointRandom of the spawn point, with Threatening already set.
    /// </summary>
    void CreatePool()
    {
        int modelCount = villagersPrefabs.Length;

        villagerPool = new CharacterMotor[numberOfVillagers];
        villagerAnimators = new Animator[numberOfVillagers];
        villagersTimers = new float[numberOfVillagers];

        for (int i = 0; i < numberOfVillagers; i++)
        {
            int modelID = Random.Range(0, modelCount);
            GameObject instanceVillager = Instantiate(villagersPrefabs[modelID], transform);
            Vector2 randomCircle = Random.insideUnitCircle * SpawnPointRandom;
            instanceVillager.transform.position = villagersSpawnPoint.position + new Vector3(randomCircle.x, 0, randomCircle.y);

            villagerPool[i] = instanceVillager.GetComponent<CharacterMotor>();
            villagerAnimators[i] = instanceVillager.GetComponent<Animator>();
            villagerAnimators[i].SetBool("Threatening", true);
            instanceVillager.gameObject.SetActive(false);
        }

        GameObject instanceChild = Instantiate(childPrefab, transform);
        Vector2 randomCircleChild = Random.insideUnitCircle * SpawnPointRandom;
        instanceChild.transform.position = villagersSpawnPoint.position + new Vector3(randomCircleChild.x, 0, randomCircleChild.y);

        child = instanceChild.GetComponent<CharacterMotor>();
        childAnimator = instanceChild.GetComponent<Animator>();
        instanceChild.SetActive(false);
        throwingStone = Instantiate(stonePrefab, transform).GetComponent<Rigidbody>();
        throwingStone.gameObject.SetActive(false);
    }

    Vector3 GetCircledPos(int index)
    {
        // The slot angle is index / numberOfVillagers of arcAngle, offset by arcAngleStart, in the
        // XZ plane. With the defaults (7 villagers, 180°, start 0, radius 5), index 3 gives about
        // 77.1°, so the slot is centre + (1.11, 0, 4.87). An index equal to numberOfVillagers
        // would reach the far end of the arc, which no villager uses.
        float angle = ((float)index / numberOfVillagers) * arcAngle + arcAngleStart;
        Vector3 circleDir = Vector3.zero;
        circleDir.x = Mathf.Cos(Mathf.Deg2Rad * angle);
        circleDir.z = Mathf.Sin(Mathf.Deg2Rad * angle);
        return transform.position + circleDir * arcSize;
    }

    /// <summary>
    /// Attaches a looping, fully 3D crowd source to a random villager: volume 0.7, logarithmic
    /// fall-off between 1 and 60 units.
    /// </summary>
    void AddAudioSourceToRandomVillager()
    {
        AudioSource source = villagerPool[Random.Range(0, villagerPool.Length)].gameObject.AddComponent<AudioSource>();
        source.clip = AngerCrowdSound;
        source.outputAudioMixerGroup = AngerGroup;
        source.loop = true;
        source.volume = 0.7f;
        source.spatialBlend = 1f;
        source.spread = 0;
        source.dopplerLevel = 1;
        source.rolloffMode = AudioRolloffMode.Logarithmic;
        source.minDistance = 1;
        source.maxDistance = 60;

    }
    #endregion

    /// <summary>
    /// Green marks the arc centre, red marks each villager slot with its jitter radius, and blue
    /// marks the spawn area used for pooling and fleeing.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.5f);

        Gizmos.color = Color.red;
        for (int i = 0; i < numberOfVillagers; i++)
        {
            Vector3 villagerPos = GetCircledPos(i);

            Gizmos.DrawWireSphere(villagerPos, villagerPositionRandom);
            Gizmos.DrawSphere(villagerPos, 0.1f);
        }

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(villagersSpawnPoint.position, SpawnPointRandom);
        Gizmos.DrawSphere(villagersSpawnPoint.position, 0.1f);
    }
}
