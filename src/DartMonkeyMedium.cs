/*
 * Dart tower that, once placed, aims each frame at the nearest visible bloon within attackRange
 * and fires volleys of projectiles, choosing the projectile prefab from path1Level. Upgrades
 * arrive as names through ApplyUpgrade and change pierce, range, camo detection or dart count, or
 * unlock a button. Pressing that button runs a coroutine that boosts every unboosted
 * DartMonkeyMedium whose collider lies within this tower's range for a fixed time and then reverts
 * them. Meanwhile Update counts down a separate, shorter cooldown before the button can be used
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DartMonkeyMedium : TowerMedium
{
    public GameObject projectilePrefab;
    public GameObject spikeOPultPrefab;
    public GameObject juggernautPrefab;
    

    public Transform shootPoint;

    /// <summary>
    /// Seconds between volleys, not shots per second, so a smaller value fires faster.
    /// </summary>
    public float attackSpeed = 0.9f;
    public int pierce = 1;
    public float damage = 1f;

    /// <summary>
    /// Darts per volley; it becomes 3 after Triple Darts.
    /// </summary>
    private int tripleDartsCount = 1;
    /// <summary>
    /// The Time.time at which the next volley may fire.
    /// </summary>
    private float nextAttackTime;
    private bool canDetectCamo = false;
    /// <summary>
    /// True while this tower is boosted by any tower's Fan Club; it blocks a second boost and makes
    /// IncreasePierce scale new pierce values.
    /// </summary>
    private bool isSuperMonkey = false;

    private static readonly float SuperMonkeyFanClubDuration = 15f;
    private static readonly float SuperMonkeyAttackSpeedMultiplier = 0.3f;
    private static readonly int SuperMonkeyPierceMultiplier = 3;

    public Button superMonkeyButton; // Button to activate Super Monkey Fan Club
    public Text cooldownText; // Text element to display cooldown time

    private Coroutine superMonkeyCoroutine;
    /// <summary>
    /// True while the button's cooldown is counting down; the boost itself lasts
    /// SuperMonkeyFanClubDuration and is tracked by superMonkeyCoroutine.
    /// </summary>
    private bool isSuperMonkeyActive = false;
    private float cooldownTimer = 0f;
    /// <summary>
    /// This is shorter than the 15-second boost, so the button can be pressed again while a boost
    /// is still running.
    /// </summary>
    private static readonly float SuperMonkeyCooldown = 5f; // 5 seconds cooldown

    protected override void Start()
    {
        base.Start();

        UpdateRangeIndicator();

        if (superMonkeyButton != null)
        {
            superMonkeyButton.gameObject.SetActive(false);
            // The button stays hidden until Super Monkey Fan Club is bought, but its listener is
            // attached once here.
            superMonkeyButton.onClick.AddListener(OnSuperMonkeyButtonClick);
        }

        if (cooldownText != null)
        {
            cooldownText.gameObject.SetActive(false); // Hide cooldown text at the start
        }
    }

    void Update()
    {
        if (isPlaced)
        {
            Attack();
        }

        // Update cooldown timer and UI
        if (isSuperMonkeyActive)
        {
            // Counts down only while the cooldown is active; on reaching zero the timer is clamped
            // and the button is re-enabled.
            cooldownTimer -= Time.deltaTime;
            UpdateCooldownUI();

            if (cooldownTimer <= 0f)
            {
                // Cooldown has been completed
                cooldownTimer = 0f;
                isSuperMonkeyActive = false;
                superMonkeyButton.interactable = true;
                cooldownText.gameObject.SetActive(false);
            }
        }
    }

    void UpdateCooldownUI()
    {
        if (cooldownText != null)
        {
            // Rounds up, so 4.2 seconds remaining shows as 5s.
            cooldownText.text = $"Cooldown: {Mathf.Ceil(cooldownTimer)}s";
        }
    }

    void OnSuperMonkeyButtonClick()
    {
        if (superMonkeyButton != null && !isSuperMonkeyActive)
        {
            ActivateSuperMonkeyFanClub();
        }
    }

    void Attack()
    {
        // Turning and firing both need a target; with none in range the tower keeps its last
        // rotation and its timer.
        GameObject target = FindNearestBloon();
        if (target != null)
        {
            Vector3 direction = target.transform.position - transform.position;

            // Calculate the angle to rotate the sprite so it faces the target
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;

            // Apply the rotation to the sprite
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

            // Attack logic
            if (Time.time >= nextAttackTime)
            {
                // With three darts, i = 0, 1 and 2 rotate the aim by -15, 0 and +15 degrees; a
                // single dart flies straight at the target.
                for (int i = 0; i < tripleDartsCount; i++)
                {
                    Vector3 shootDirection = direction;
                    if (tripleDartsCount > 1)
                    {
                        // Adjust the direction for multiple darts
                        shootDirection = Quaternion.Euler(0, 0, -15 + i * 15) * direction;
                    }
                    ShootProjectile(shootDirection);
                }
                // The timer is set only after a volley, so the first shot fires as soon as a
                // target appears.
                nextAttackTime = Time.time + attackSpeed;
            }
        }
    }

    GameObject FindNearestBloon()
    {
        // Scans every object tagged Bloon each frame, so the cost grows with the number of bloons.
        GameObject[] bloons = GameObject.FindGameObjectsWithTag("Bloon");
        GameObject nearestBloon = null;
        float nearestDistance = Mathf.Infinity;
        foreach (GameObject bloon in bloons)
        {
            if (bloon == null)
            {
                Debug.LogWarning("Found a null bloon object.");
                continue;
            }

            BloonsMedium bloonComponent = bloon.GetComponent<BloonsMedium>();

            if (bloonComponent == null)
            {
                Debug.LogWarning("Bloon object does not have the bloon component.");
                continue;
            }

            // Camo bloons are invisible to this tower until Enhanced Eyesight is bought.
            if (!canDetectCamo && bloonComponent.isCamo)
            {
                continue;
            }

            float distance = Vector3.Distance(transform.position, bloon.transform.position);
            // The strict < keeps the first of several equally distant bloons; bloons beyond
            // attackRange are ignored even when they are the nearest.
            if (distance < nearestDistance && distance <= attackRange)
            {
                nearestBloon = bloon;
                nearestDistance = distance;
            }
        }

        if(nearestBloon == null)
        {
            Debug.Log("No nearest bloon found in medium level , check bloon spawning .");
        }

        return nearestBloon;
    }

    void ShootProjectile(Vector3 direction)
    {
        GameObject projectile;
        // Level 3 uses the Spike-o-pult prefab with the damage set on that prefab; level 4 and
        // above use the Juggernaut prefab and copy this tower's damage onto it.
        if(path1Level == 3) {
            projectile = Instantiate(spikeOPultPrefab, shootPoint.position, Quaternion.identity);
        } else if(path1Level >= 4) {
            projectile = Instantiate(juggernautPrefab, shootPoint.position, Quaternion.identity);
            projectile.GetComponent<DartProjectilesMedium>().damage = damage;
        } else {
            projectile = Instantiate(projectilePrefab, shootPoint.position, Quaternion.identity);
        }
        // Speed is fixed at 50. Pierce comes from the tower, and passing this tower lets each pop
        // be credited to it.
        projectile.GetComponent<DartProjectilesMedium>().Initialize(direction, 50f, pierce, this);
    }

    /// <summary>
    /// Path 1 and path 2 names are checked in two separate chains, so a name matching neither
    /// changes nothing here beyond the base call and the indicator refresh.
    /// </summary>
    protected override void ApplyUpgrade(string upgradeName)
    {
        base.ApplyUpgrade(upgradeName);

        // Apply path 1 upgrades
        if (upgradeName == "Sharp Shots")
        {
            // Pierce is set, not added, as path 1 advances: 3, then 5, 18 and 100.
            IncreasePierce(3);
        }
        else if (upgradeName == "Razor Sharp Shots")
        {
            IncreasePierce(5);
        }
        else if (upgradeName == "Spike-o-pult")
        {
            SetSpikeOPult();
        }
        else if (upgradeName == "Juggernaut")
        {
            SetJuggernaut();
        }

        // Apply path 2 upgrades
        if (upgradeName == "Long Range Darts")
        {
            // Each range upgrade adds one unit, and the indicator is rescaled at the end of
            // ApplyUpgrade.
            IncreaseRange(1f);
        }
        else if (upgradeName == "Enhanced Eyesight")
        {
            IncreaseRange(1f);
            EnableCamoDetection();
        }
        else if (upgradeName == "Triple Darts")
        {
            SetTripleDarts();
        }
        else if (upgradeName == "Super Monkey Fan Club")
        {
            EnableSuperMonkeyButton();
        }

        UpdateRangeIndicator();
    }

    #region Upgrade Methods for Path 1

    /// <summary>
    /// Sets pierce to the given value rather than adding to it; during the boost the value is
    /// boosted too, so the revert leaves the upgrade's pierce.
    /// </summary>
    void IncreasePierce(int newPierce)
    {
        pierce = isSuperMonkey ? newPierce * SuperMonkeyPierceMultiplier : newPierce;
    }

    void IncreaseRange(float additionalRange)
    {
        attackRange += additionalRange;
    }

    void EnableCamoDetection()
    {
        canDetectCamo = true;
    }

    void SetSpikeOPult()
    {
        IncreasePierce(18);
    }

    void SetJuggernaut()
    {
        IncreasePierce(100);
        // This damage reaches projectiles only in ShootProjectile's path1Level >= 4 branch.
        damage = 2f;
    }
    #endregion

    #region Upgrade Methods for Path 2

    void SetTripleDarts()
    {
        // Fixed at 3, so buying it again changes nothing.
        tripleDartsCount = 3;
    }

    void EnableSuperMonkeyButton()
    {
        if (superMonkeyButton != null)
        {
            superMonkeyButton.gameObject.SetActive(true);
        }
    }

    void ActivateSuperMonkeyFanClub()
    {
        // A click while the boost routine is still running restarts the cooldown but starts no
        // second routine.
        if (superMonkeyCoroutine == null)
        {
            superMonkeyCoroutine = StartCoroutine(SuperMonkeyFanClubRoutine());
        }

        // Start cooldown
        if (superMonkeyButton != null)
        {
            superMonkeyButton.interactable = false; // Disable button
        }

        if (cooldownText != null)
        {
            cooldownText.gameObject.SetActive(true);
        }

        cooldownTimer = SuperMonkeyCooldown;
        isSuperMonkeyActive = true;
    }

    /// <summary>
    /// The list of boosted monkeys is captured once, so exactly those monkeys revert after 15
    /// seconds, even if others come into range meanwhile.
    /// </summary>
    IEnumerator SuperMonkeyFanClubRoutine()
    {
        List<DartMonkeyMedium> nearbyMonkeys = FindNearbyDartMonkeys();

        foreach (var monkey in nearbyMonkeys)
        {
            monkey.TransformToSuperMonkey();
        }

        yield return new WaitForSeconds(SuperMonkeyFanClubDuration);

        foreach (var monkey in nearbyMonkeys)
        {
            monkey.RevertFromSuperMonkey();
        }

        superMonkeyCoroutine = null;
    }

    List<DartMonkeyMedium> FindNearbyDartMonkeys()
    {
        List<DartMonkeyMedium> nearbyMonkeys = new List<DartMonkeyMedium>();
        // Each monkey needs a 2D collider to be found. This tower is included too if its own
        // collider overlaps the circle and it is not already boosted.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, attackRange);
        foreach (var hit in hits)
        {
            DartMonkeyMedium monkey = hit.GetComponent<DartMonkeyMedium>();
            if (monkey != null && !monkey.isSuperMonkey)
            {
                nearbyMonkeys.Add(monkey);
            }
        }
        return nearbyMonkeys;
    }

    void TransformToSuperMonkey()
    {
        isSuperMonkey = true;
        // Example: 0.9 seconds between volleys becomes 0.27, and pierce 5 becomes 15.
        attackSpeed *= SuperMonkeyAttackSpeedMultiplier;
        pierce *= SuperMonkeyPierceMultiplier;
    }

    void RevertFromSuperMonkey()
    {
        isSuperMonkey = false;
        // The division undoes the multiplication from TransformToSuperMonkey.
        attackSpeed /= SuperMonkeyAttackSpeedMultiplier;
        // An upgrade bought mid-boost was boosted by IncreasePierce, so dividing gives its pierce.
        pierce /= SuperMonkeyPierceMultiplier;
    }
    #endregion
}
