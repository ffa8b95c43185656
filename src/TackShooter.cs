/*
 * Drives a tower that fires from every shoot point at a fixed interval while a bloon is within
 * attackRange, and changes behaviour as upgrades land. Update runs the normal volley through
 * Attack, or after Ring of Fire damages each bloon in range directly through
 * CheckForBloonsInRange, and both share nextAttackTime. Blade Maelstrom is a separate ability:
 * ActivateBladeMaelstrom starts a coroutine of blade waves and a cooldown that Update counts down
 * while reporting progress to UpgradeManager.Instance. Names returned by GetNextUpgradeName come
 * back into ApplyUpgrade, so the strings must match exactly.
 */
using System.Collections;
using UnityEngine;

public class TackShooter : Tower
{
    /// <summary>
    /// Seconds between volleys, not a rate, so a smaller value means faster firing.
    /// </summary>
    public float attackSpeed = 1.5f;
    public int tacksPerShot = 8;
    public int pierce = 1;
    public float damage = 1f;

    public GameObject tackPrefab;
    public GameObject bladePrefab;
    public GameObject fireRingPrefab;
    public Transform[] shootPoints;

    private bool isRingOfFire = false;
    private bool isBladeShooter = false;
    private float nextAttackTime = 0f;

    private float bladeMaelstromCooldownTimer = 0f;
    private Coroutine bladeMaelstromCoroutine;
    private static readonly float BladeMaelstromDuration = 5f;
    private static readonly float BladeMaelstromCooldown = 20f;

    protected override void Start()
    {
        towerName = "Tack Shooter";
        // Set before base.Start so the range indicator is first sized from this value, a circle 2
        // units across.
        attackRange = 1f;
        base.Start();
        UpdateRangeIndicator();
    }

    private void Update()
    {
        if (isPlaced)
        {
            if (isRingOfFire)
            {
                CheckForBloonsInRange();
            }
            else
            {
                Attack();
            }
        }

        // Handle Blade Maelstrom cooldown
        if (bladeMaelstromCooldownTimer > 0f)
        {
            // The cooldown runs whether or not the tower is placed, and it is snapped to exactly
            // zero on expiry because ActivateBladeMaelstrom only accepts a timer equal to zero.
            bladeMaelstromCooldownTimer -= Time.deltaTime;

            if (bladeMaelstromCooldownTimer <= 0f)
            {
                bladeMaelstromCooldownTimer = 0f;
                UpgradeManager.Instance.EnableBladeMaelstromButton();
            }
            else
            {
                UpgradeManager.Instance.UpdateCooldownText(bladeMaelstromCooldownTimer);
                // Fill grows from 0 to 1 as the cooldown drains: with 15 s left, 1 - 15/20 gives
                // 0.25.
                UpgradeManager.Instance.UpdateBladeMaelstromButtonFill(1f - (bladeMaelstromCooldownTimer / BladeMaelstromCooldown));
            }
        }
    }

    private void Attack()
    {
        // The nearest bloon serves only as an in-range test; shots follow the shoot points, not
        // the target.
        if (FindNearestBloon() != null && Time.time >= nextAttackTime)
        {
            ShootProjectiles();
            nextAttackTime = Time.time + attackSpeed;
        }
    }

    private GameObject FindNearestBloon()
    {
        GameObject[] bloons = GameObject.FindGameObjectsWithTag("Bloon");
        GameObject nearestBloon = null;
        float closestDistance = Mathf.Infinity;
        foreach (GameObject bloon in bloons)
        {
            float distance = Vector3.Distance(transform.position, bloon.transform.position);

            if (distance < closestDistance && distance <= attackRange)
            {
                closestDistance = distance;
                nearestBloon = bloon;
            }
        }

        return nearestBloon;
    }

    private void CheckForBloonsInRange()
    {
        GameObject[] bloons = GameObject.FindGameObjectsWithTag("Bloon");
        bool bloonInRange = false;
        foreach (GameObject bloon in bloons)
        {
            float distance = Vector3.Distance(transform.position, bloon.transform.position);
            if (distance <= attackRange)
            {
                bloonInRange = true;
                // Deals damage to every bloon in range once per attack interval, with the rings.
                if (Time.time >= nextAttackTime)
                {
                    bloon.GetComponent<bloon>().Hit((int)damage, this);
                }
            }
        }

        // nextAttackTime moves only after the loop, so every bloon in range is hit in the same
        // frame; moving it inside the loop would let only the first one take damage.
        if (bloonInRange && Time.time >= nextAttackTime)
        {
            ShootFireProjectiles();
            nextAttackTime = Time.time + attackSpeed;
        }
    }

    private void ShootFireProjectiles()
    {
        foreach (Transform shootPoint in shootPoints)
        {
            Vector3 direction = shootPoint.up;
            GameObject fireRing = Instantiate(fireRingPrefab, shootPoint.position, shootPoint.rotation);
            Projectile projectile = fireRing.GetComponent<Projectile>();
            // Fire rings get speed 10 and maxDistance attackRange, so they vanish at the edge of
            // the damage area.
            projectile.Initialize(direction, pierce, this, 10f, attackRange);
        }
    }

    public void ActivateBladeMaelstrom()
    {
        // Refused while waves are still firing or while the 20 s cooldown runs; it starts at
        // activation, so it also covers the 5 s burst.
        if (bladeMaelstromCoroutine == null && bladeMaelstromCooldownTimer == 0f)
        {
            bladeMaelstromCoroutine = StartCoroutine(BladeMaelstromRoutine());
            bladeMaelstromCooldownTimer = BladeMaelstromCooldown;
            UpgradeManager.Instance.DisableBladeMaelstromButton();
        }
    }

    private IEnumerator BladeMaelstromRoutine()
    {
        int bladeWaves = 20;
        // With 20 waves over 5 seconds, the coroutine waits 0.25 s between waves.
        float interval = BladeMaelstromDuration / bladeWaves;

        for (int i = 0; i < bladeWaves; i++)
        {
            foreach (Transform shootPoint in shootPoints)
            {
                Vector3 direction = shootPoint.up;
                GameObject bladeGO = Instantiate(bladePrefab, shootPoint.position, shootPoint.rotation);
                Projectile projectile = bladeGO.GetComponent<Projectile>();
                // Passing isBladeMaelstrom makes these ignore pierce and last 10 s.
                projectile.Initialize(direction, pierce, this, 10f, 0f, 10f, isBladeMaelstrom: true);
            }

            yield return new WaitForSeconds(interval);
        }
        // Cleared after the last wave so a later activation is accepted once the cooldown also
        // ends.
        bladeMaelstromCoroutine = null;
    }

    private void ShootProjectiles()
    {
        GameObject prefabToShoot = isBladeShooter ? bladePrefab : tackPrefab;
        foreach (Transform shootPoint in shootPoints)
        {
            Vector3 direction = shootPoint.up;

            // Each shoot point spawns tacksPerShot projectiles at the same position and heading,
            // so 4 points with 8 tacks give 32 projectiles per volley.
            for (int i = 0; i < tacksPerShot; i++)
            {
                GameObject projectileGO = Instantiate(prefabToShoot, shootPoint.position, shootPoint.rotation);
                Projectile projectile = projectileGO.GetComponent<Projectile>();
                projectile.Initialize(direction, pierce, this, speed: 10f, maxDistance: attackRange);
            }
        }
    }

    protected override void ApplyUpgrade(string upgradeName)
    {
        // The base call refreshes the range indicator before any range change below, so
        // UpdateRangeIndicator runs again at the end.
        base.ApplyUpgrade(upgradeName);

        if (upgradeName == "Faster Shooting")
        {
            IncreaseAttackSpeed(0.5f);
        }
        else if (upgradeName == "Even Faster Shooting")
        {
            IncreaseAttackSpeed(0.3f);
        }
        else if (upgradeName == "Tack Sprayer")
        {
            tacksPerShot = 16;
        }
        else if (upgradeName == "Ring of Fire")
        {
            attackRange += 0.2f;
            damage = 2f;
            isRingOfFire = true;
            ReplaceTacksWithFire();
        }

        // Path2 names are checked in their own chain, apart from the Path1 chain above.
        if (upgradeName == "Extra Range Tacks")
        {
            attackRange += 0.2f;
        }
        else if (upgradeName == "Super Range Tacks")
        {
            attackRange += 0.1f;
        }
        else if (upgradeName == "Blade Shooter")
        {
            isBladeShooter = true;
            damage = 2f;
        }
        else if (upgradeName == "Blade Maelstrom")
        {
            UpgradeManager.Instance.EnableBladeMaelstromButton();
        }

        UpdateRangeIndicator();
    }

    private void IncreaseAttackSpeed(float newAttackSpeed)
    {
        // Replaces the interval instead of subtracting from it: Faster Shooting sets 0.5 s, Even
        // Faster Shooting 0.3 s.
        attackSpeed = newAttackSpeed;
    }

    private void ReplaceTacksWithFire()
    {
        isRingOfFire = true;
    }

    public override string GetNextUpgradeName(string path)
    {
        if (path == "Path1")
        {
            // Levels 0 to 3 name the next upgrade; level 4 or an unknown path falls through to Max
            // Level, which GetNextUpgradePrice prices at 0.
            switch (path1Level)
            {
                case 0: return "Faster Shooting";
                case 1: return "Even Faster Shooting";
                case 2: return "Tack Sprayer";
                case 3: return "Ring of Fire";
            }
        }
        else if (path == "Path2")
        {
            switch (path2Level)
            {
                case 0: return "Extra Range Tacks";
                case 1: return "Super Range Tacks";
                case 2: return "Blade Shooter";
                case 3: return "Blade Maelstrom";
            }
        }

        return "Max Level";
    }

    public override string GetCurrentUpgradeName(string path)
    {
        if (path == "Path1")
        {
            // Shifted one level from GetNextUpgradeName: level n names the upgrade just bought,
            // and level 0 falls through to No Upgrade.
            switch (path1Level)
            {
                case 1: return "Faster Shooting";
                case 2: return "Even Faster Shooting";
                case 3: return "Tack Sprayer";
                case 4: return "Ring of Fire";
            }
        }
        else if (path == "Path2")
        {
            switch (path2Level)
            {
                case 1: return "Extra Range Tacks";
                case 2: return "Super Range Tacks";
                case 3: return "Blade Shooter";
                case 4: return "Blade Maelstrom";
            }
        }

        return "No Upgrade";
    }
}
