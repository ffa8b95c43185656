/*
 * Drives a Dart Monkey tower. Each frame a placed tower aims at the nearest bloon it may target
 * within attackRange and fires one or three darts, with the projectile prefab chosen by its path 1
 * level. ApplyUpgrade turns the names given by GetNextUpgradeName into changes to pierce, damage,
 * range, camo detection and dart count. At path 2 level 4 the button starts a timed ability that
 * switches nearby non-super DartMonkeys to a fast-firing form, then reverts them and starts a
 * cooldown. Update shows both phases on the button's fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class DartMonkey : Tower
{
    public GameObject projectilePrefab;
    public GameObject spikeOPultPrefab;
    public GameObject juggernautPrefab;
    public Transform shootPoint;
    public Button superMonkeyButton;
    public TMP_Text cooldownText;
    /// <summary>
    /// This is seconds between volleys, not shots per second: Attack adds it to Time.time, so a
    /// smaller value fires faster.
    /// </summary>
    public float attackSpeed = 0.9f; 
    public int pierce = 1; 
    public float damage = 1f;
    private float nextAttackTime;
    private bool canDetectCamo = false;
    private int tripleDartsCount = 1;
    private static readonly float SuperMonkeyFanClubDuration = 15f; // Duration in seconds
    private static readonly float SuperMonkeyCrazyFastAttackSpeed = 0.05f; // Crazy Fast attack speed
    private bool isSuperMonkey = false;
    private Coroutine superMonkeyCoroutine = null;
    private bool isSuperMonkeyActive = false;
    /// <summary>
    /// While the ability is active this holds elapsed ability time, and afterwards it holds the
    /// remaining cooldown. It is 0 when the ability can be used.
    /// </summary>
    private float cooldownTimer = 0f;
    private static readonly float SuperMonkeyCooldown = 30f;
    private Sprite originalSprite;
    private Sprite superMonkeySprite;
    private Image superMonkeyButtonImage;

    protected override void Start()
    {
        towerName = "Dart Monkey";
        attackRange = 1.5f;
        base.Start();
        UpdateRangeIndicator();

        superMonkeySprite = Resources.Load<Sprite>("DartMonkeyUpgrades/Super_Monkey_Fan_Club");

        // Lock the button so that it's not accessible from the start
        if (superMonkeyButton == null)
        {
            superMonkeyButton = UpgradeManager.Instance.GetSuperMonkeyButton();
        }

        // Each DartMonkey adds its own listener. When several hold the same button, one click
        // reaches all of them, and OnSuperMonkeyButtonClick lets only a path 2 level 4 tower
        // through.
        if (superMonkeyButton != null)
        {
            superMonkeyButton.gameObject.SetActive(false);
            superMonkeyButton.onClick.AddListener(OnSuperMonkeyButtonClick);
            superMonkeyButtonImage = superMonkeyButton.GetComponent<Image>(); // Get the Image component
        }
        originalSprite = GetComponent<SpriteRenderer>().sprite;
    }

    void Update()
    {
        if (isPlaced)
        {
            Attack();
            
        }

        if (isSuperMonkeyActive)
        {
            // cooldownTimer counts the ability's elapsed time here, so the fill rises while it is
            // active.
            cooldownTimer += Time.deltaTime;
            UpdateCooldownUI(SuperMonkeyFanClubDuration - cooldownTimer, SuperMonkeyFanClubDuration);
            return;
            
        }

        // This is the cooldown phase, which starts at 30 when the ability ends. For example, with
        // 12 seconds left the fill is 1 - 12/30 = 0.6.
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            UpdateCooldownUI(cooldownTimer, SuperMonkeyCooldown);
            if (cooldownTimer <= 0)
            {
                cooldownTimer = 0; // Clamp to zero to avoid negative values
                if (superMonkeyButton != null)
                {
                    superMonkeyButton.interactable = true;
                    superMonkeyButtonImage.fillAmount = 1f; // Enable button when cooldown is over
                }
            }
        }
    }

    private void UpdateCooldownUI(float remainingTime, float totalTime)
    {
        if (superMonkeyButtonImage != null)
        {
            // The fill rises from 0 to 1 as remainingTime falls. During the ability, remainingTime
            // is 15 minus elapsed, so 6 seconds in the fill is 1 - 9/15 = 0.4. When the ability
            // ends, cooldownTimer jumps to 30 and the fill drops back to 0.
            superMonkeyButtonImage.fillAmount = 1 - (remainingTime / totalTime);
        }
    }

    private void OnSuperMonkeyButtonClick()
    {
        // Every check must pass. path2Level == 4 limits the ability to a tower that has Super
        // Monkey Fan Club, and the cooldownTimer check blocks reuse until Update has counted down
        // to 0.
        if (superMonkeyButton != null && !isSuperMonkeyActive && cooldownTimer <= 0 && path2Level == 4)
        {
            ActivateSuperMonkeyFanClub();
        }
    }

    private void OnDestroy()
    {
        // A sold Dart Monkey leaves the shared button, so a later click does not reach it.
        if (superMonkeyButton != null)
        {
            superMonkeyButton.onClick.RemoveListener(OnSuperMonkeyButtonClick);
        }
    }

    void Attack()
    {
        GameObject target = FindNearestBloon();
        if (target != null)
        {
            // Calculate rotation angle
            Vector3 direction = target.transform.position - transform.position;
            // Subtracting 90 degrees turns the tower's local up axis toward the target. A bloon
            // straight to the right gives atan2 = 0, so the rotation is -90 degrees.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;

            // Set tower rotation
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

            // Aiming happens every frame a target exists, but firing waits for nextAttackTime.
            // With attackSpeed 0.9, a volley at time 10 allows the next one at 10.9.
            if (Time.time >= nextAttackTime)
            {
                for (int i = 0; i < tripleDartsCount; i++)
                {
                    Vector3 dartDirection = direction;
                    if (tripleDartsCount > 1)
                    {
                        // For three darts the angles are -15, 0 and 15 degrees around z, so the
                        // middle dart goes straight at the target.
                        dartDirection = Quaternion.Euler(0, 0, -15 + i * 15) * direction;
                    }
                    ShootProjectile(dartDirection);
                }

                nextAttackTime = Time.time + attackSpeed;
            }
        }
    }

    GameObject FindNearestBloon()
    {
        GameObject[] bloons = GameObject.FindGameObjectsWithTag("Bloon");
        GameObject nearestBloon = null;
        float nearestDistance = Mathf.Infinity;

        foreach (GameObject bloonObject in bloons)
        {
            if (bloonObject == null)
            {
                Debug.LogWarning("Found a null bloon object.");
                continue;
            }

            bloon bloonComponent = bloonObject.GetComponent<bloon>();
            if (bloonComponent == null)
            {
                Debug.LogWarning("Bloon object does not have the bloon component.");
                continue;
            }

            if (!canDetectCamo && bloonComponent.isCamo)
            {
                continue;
            }

            float distanceToBloon = Vector3.Distance(transform.position, bloonObject.transform.position);
            // Only bloons within attackRange qualify, and the closest of those wins. On a tie the
            // bloon found first is kept, because the comparison is strict.
            if (distanceToBloon < nearestDistance && distanceToBloon <= attackRange)
            {
                nearestDistance = distanceToBloon;
                nearestBloon = bloonObject;
            }
        }

        if (nearestBloon == null)
        {
            Debug.Log("No nearest bloon found.");
        }

        return nearestBloon;
    }

    void ShootProjectile(Vector3 direction)
    {
        GameObject projectile;
        // path1Level picks the projectile: 3 is Spike-o-pult, 4 or more is Juggernaut, and
        // anything lower is the plain dart.
        if(path1Level == 3){
            projectile = Instantiate(spikeOPultPrefab, shootPoint.position, Quaternion.identity);
            projectile.GetComponent<Projectile>().speed = 100;
            
            projectile.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous; 


        }else if(path1Level >= 4){
            projectile = Instantiate(juggernautPrefab, shootPoint.position, Quaternion.identity);
            // Only the Juggernaut projectile is given the tower's damage, which SetJuggernaut
            // raises to 2.
            projectile.GetComponent<Projectile>().damage = damage;

        }else{
            projectile = Instantiate(projectilePrefab, shootPoint.position, Quaternion.identity);
        }

        projectile.GetComponent<Projectile>().Initialize(direction, pierce,this, 100, 0, 0, false);
    }

    protected override void ApplyUpgrade(string upgradeName)
    {
        base.ApplyUpgrade(upgradeName);

        // Path 1 and path 2 names are tested in two separate chains. A name must match
        // GetNextUpgradeName exactly to have any effect here.
        if (upgradeName == "Sharp Shots")
        {
            // Pierce is assigned, not added: starting from 1, the path 1 levels give 3, 5, 18 and
            // 100 in turn.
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

        if (upgradeName == "Long Range Darts")
        {
            // Each of the first two path 2 upgrades adds 0.5, taking range from 1.5 to 2.0 and
            // then to 2.5.
            IncreaseRange(0.5f);
        }
        else if (upgradeName == "Enhanced Eyesight")
        {
            IncreaseRange(0.5f);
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

    void IncreasePierce(int newPierce)
    {
        pierce = newPierce;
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
        pierce = 18;
    }

    void SetJuggernaut()
    {
        pierce = 100; 
        damage = 2;
    }

    void SetTripleDarts()
    {
        tripleDartsCount = 3;
    }

    public void EnableSuperMonkeyButton()
    {
        if (superMonkeyButton != null)
        {
            superMonkeyButton.gameObject.SetActive(true);
            superMonkeyButton.interactable = true; // Always enable the button
        }
    }

    private void ActivateSuperMonkeyFanClub()
    {
        if (superMonkeyCoroutine == null)
        {
            // StartCoroutine runs the routine up to its first yield at once, so nearby monkeys are
            // transformed before this call returns.
            superMonkeyCoroutine = StartCoroutine(SuperMonkeyFanClubRoutine());
        }

        if (superMonkeyButton != null)
        {
            superMonkeyButton.interactable = false; // Disable button
        }
        isSuperMonkeyActive = true;
    }

    private IEnumerator SuperMonkeyFanClubRoutine()
    {
        // Find all nearby dart monkeys and transform them into super monkeys
        List<DartMonkey> nearbyMonkeys = FindNearbyDartMonkeys();
        // The list is captured once and reused for reverting, so monkeys placed in range later are
        // not transformed.
        foreach (DartMonkey monkey in nearbyMonkeys)
        {
            monkey.TransformToSuperMonkey();
        }

        // WaitForSeconds uses scaled time, so a pause with Time.timeScale 0 also pauses the
        // ability.
        yield return new WaitForSeconds(SuperMonkeyFanClubDuration);

        // Revert nearby monkeys back to normal after duration
        foreach (DartMonkey monkey in nearbyMonkeys)
        {
            if (monkey != null)
            {
                monkey.RevertFromSuperMonkey();
            }
        }

        superMonkeyCoroutine = null;
        cooldownTimer = SuperMonkeyCooldown; // Set cooldown
        isSuperMonkeyActive = false;
    }

    private List<DartMonkey> FindNearbyDartMonkeys()
    {
        // The circle is centred on this tower with its own range, so the result can include this
        // tower itself when its collider is hit.
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, attackRange);
        List<DartMonkey> nearbyMonkeys = new List<DartMonkey>();

        foreach (Collider2D collider in hitColliders)
        {
            DartMonkey monkey = collider.GetComponent<DartMonkey>();
            // Monkeys that are already super, for example from another tower's active ability, are
            // left out. Each monkey is therefore reverted only by the routine that transformed it.
            if (monkey != null && !monkey.isSuperMonkey)
            {
                nearbyMonkeys.Add(monkey);
            }
        }

        return nearbyMonkeys;
    }

    private void TransformToSuperMonkey()
    {
        isSuperMonkey = true;
        attackSpeed = SuperMonkeyCrazyFastAttackSpeed;
        tripleDartsCount = 1; // Revert to a single dart

        GetComponent<SpriteRenderer>().sprite =  superMonkeySprite;
    }

    private void RevertFromSuperMonkey()
    {
        isSuperMonkey = false;
        // This restores the fixed 0.9 rather than any earlier value. Triple darts come back only
        // when path2Level shows Triple Darts was bought.
        attackSpeed = 0.9f;
        if (path2Level >= 3)
        {
            tripleDartsCount = 3;
        }
        else
        {
            tripleDartsCount = 1;
        }

        GetComponent<SpriteRenderer>().sprite =  originalSprite;
    }

    public override string GetNextUpgradeName(string path)
    {
        if (path == "Path1")
        {
            switch (path1Level)
            {
                case 0: return "Sharp Shots";
                case 1: return "Razor Sharp Shots";
                case 2: return "Spike-o-pult"; 
                case 3: return "Juggernaut";
                default: return "Max Level";
            }
        }
        else if (path == "Path2")
        {
            switch (path2Level)
            {
                case 0: return "Long Range Darts";
                case 1: return "Enhanced Eyesight";
                case 2: return "Triple Darts";
                case 3: return "Super Monkey Fan Club";
                default: return "Max Level";
            }
        }
        return "Max Level"; 
    }

    public override string GetCurrentUpgradeName(string path)
    {
        // This is the same table shifted by one level: the upgrade owned at level n is the one
        // GetNextUpgradeName offered at level n - 1. Level 0 and any unknown path give No Upgrade.
        if (path == "Path1")
        {
            switch (path1Level)
            {
                case 1: return "Sharp Shots";
                case 2: return "Razor Sharp Shots";
                case 3: return "Spike-o-pult";
                case 4: return "Juggernaut";
                default: return "No Upgrade";
            }
        }
        else if (path == "Path2")
        {
            switch (path2Level)
            {
                case 1: return "Long Range Darts";
                case 2: return "Enhanced Eyesight";
                case 3: return "Triple Darts";
                case 4: return "Super Monkey Fan Club";
                default: return "No Upgrade";
            }
        }
        return "No Upgrade"; 
    }
}
