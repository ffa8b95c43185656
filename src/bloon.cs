/*
 * Drives a single bloon: it walks the static path waypoints, takes damage layer by layer, splits
 * into child bloons and costs lives when it reaches the end. InitialiseBloon must be called right
 * after Instantiate and before Start, because it sets the ResourceManagement reference that Start
 * uses to join bloonsInRound. Hit peels layers: plain layers step down through GetNextLayer, split
 * layers hand the leftover damage to children made by cloning this object, and a red pop destroys
 * the bloon. GetHealthLeft totals every layer still inside to give the lives lost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class bloon : MonoBehaviour
{
    [Header("Bloon Info")] 
    public float speed;
    /// <summary>
    /// Speed per layer, indexed by the Layer value from red 0 to ceramic 10; MOAB speed comes from
    /// BigBloonBehaviour instead.
    /// </summary>
    public float[] bloonSpeeds;
    public bool isCamo;
    

    [Header("Layers info")] public Layer currentLayer;
    /// <summary>
    /// Hits left on the current layer: 10 for ceramic, the BigBloonBehaviour value for MOAB,
    /// otherwise 1.
    /// </summary>
    public int layerHealth;
    /// <summary>
    /// Index 0 is the plain sprite tinted by colour, then lead, zebra, rainbow and ceramic at 1 to
    /// 4.
    /// </summary>
    public Sprite[] sprites;

    /// <summary>
    /// The order matters, because the int value indexes bloonSpeeds.
    /// </summary>
    public enum Layer
    {
        red, blue, green, yellow, pink, black, white, lead,
        zebra, rainbow, ceramic, moab
    }

    [Header("path")]
    public int pathIndex;
    [Header("round scaling")]
    public int spawnRound;

    [Header("audio")]
    public AudioSource audioSource;

    [Header("Damage/Lives Lost Linking")] 
    public ResourceManagement livesLost;

    private ResourceManagement _resourceManagement;

    /// <summary>
    /// Set once the bloon is finished, so later hits before the deferred Destroy are ignored.
    /// </summary>
    private bool isPopped = false;
    
    // Start is called before the first frame update
    void Start()
    {
        
        // Depends on InitialiseBloon having set _resourceManagement. Clones made by SplitBloon are
        // added here; an original reused as a child keeps its one entry, because Start runs only
        // once.
        _resourceManagement.bloonsInRound.Add(this);
        
        //in case check
        if (livesLost == null)
        {
            // Falls back to a scene search when nothing was assigned in the Inspector.
            livesLost = FindObjectOfType<ResourceManagement>();
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        MoveAlongPath();
    }

    private void MoveAlongPath()
    {
        // Reads the static array, so PathContainer.Awake must already have run.
        Transform targetPoint = PathContainer.pathPoints[pathIndex];
        if (currentLayer == Layer.moab)
        {
            // Only MOABs rotate, pointing their right axis at the waypoint.
            transform.right = -(transform.position - targetPoint.position).normalized;
        }
        transform.position = Vector2.MoveTowards(transform.position, targetPoint.position, speed * Time.deltaTime);
        // MoveTowards lands exactly on the target when it is within one step, and this test
        // depends on that to advance the index.
        if (transform.position == PathContainer.pathPoints[pathIndex].position)
        {
            pathIndex += 1;
            // Past the last waypoint the bloon costs lives and leaves the round.
            if (pathIndex == PathContainer.pathPoints.Length)
            {
                DealDamage();
                _resourceManagement.bloonsInRound.Remove(this);
                Destroy(gameObject);
            }
        }
        
    }

    private void DealDamage()
    {
        livesLost.LivesDecrement(GetHealthLeft());
        Debug.Log("The player has lost lives");
        print($"{GetHealthLeft()} lives would be lost");
    }
    private int GetLayerHealth(Layer layer)
    {
        switch (layer)
        {
            case Layer.ceramic:
                return 10;
            case Layer.moab:
                return GetComponent<BigBloonBehaviour>().layerHealth;
            default:
                return 1;
        }
    }

    private void SetLayerHealth()
    {
        layerHealth = GetLayerHealth(currentLayer);
    }

    /// <summary>
    /// Applies damage from the outer layer inward. tower may be null, as with overflow damage from
    /// InitialiseBloon, and then no pop is credited. Each popped layer adds one pop and one money
    /// increase. Example: yellow hit for 2 pops yellow, then green, ends as blue, and BloonOutput
    /// updates its speed and look once at the end.
    /// </summary>
    public void Hit(int damage, Tower tower)
    {
        if (isPopped)
            return;

        bool hasPopped = false;

        while (damage > 0)
        {
            // Every non-split layer has health 1, so layerHealth stays valid without a reset after
            // stepping down.
            if (layerHealth <= damage)
            {
                damage -= layerHealth;
                hasPopped = true;
                if(tower != null)
                {
                    tower.AddPop();
                }
                _resourceManagement.IncreaseMoney();

                // Split layers hand all remaining damage to the children and return, so the loop
                // stops here; the children set their own look.
                if (isSplitLayer(currentLayer))
                {
                    audioSource.Play();
                    SplitBloon(currentLayer, damage);
                    return;
                }
                else
                {
                    // Red has no next layer, so popping it removes the bloon.
                    if (!NextLayer())
                    {
                        MarkAsPopped();
                        _resourceManagement.bloonsInRound.Remove(this);
                        Destroy(gameObject);
                        return;
                    }
                }
            }
            else
            {
                // Damage below the layer's health only wears it down, as on a ceramic.
                layerHealth -= damage;
                damage = 0;
            }
        }

        if (hasPopped)
        {
            BloonOutput();
            audioSource.Play();
        }
    }

    void MarkAsPopped()
    {
        isPopped = true;
        audioSource.Play();
    }
    
    /// <summary>
    /// Child layer for each layer: black and white both drop to pink, and lead and zebra drop to
    /// black. Red maps to itself, so NextLayer checks for red first.
    /// </summary>
    private Layer GetNextLayer(Layer layer)
    {
        switch (layer)
        {
            case Layer.red:
                return Layer.red;
            case Layer.blue:
                return Layer.red;
            case Layer.green:
                return Layer.blue;
            case Layer.yellow:
                return Layer.green;
            case Layer.pink:
                return Layer.yellow;
            case Layer.black:
                return Layer.pink;
            case Layer.white:
                return Layer.pink;
            case Layer.lead:
                return Layer.black;
            case Layer.zebra:
                return Layer.black;
            case Layer.rainbow:
                return Layer.zebra;
            case Layer.ceramic:
                return Layer.rainbow;
            case Layer.moab:
                return Layer.ceramic;
            default:
                return Layer.red;
        }
    }
    
    /// <summary>
    /// Returns false for red and leaves the layer unchanged.
    /// </summary>
    private bool NextLayer()
    {
        if (currentLayer == Layer.red)
            return false;
        currentLayer = GetNextLayer(currentLayer);
        return true;
    }
    
    /// <summary>
    /// Applies the speed and look of currentLayer; called after each change of layer.
    /// </summary>
    void BloonOutput()
    {
        if (currentLayer == Layer.moab)
        {
            speed = GetComponent<BigBloonBehaviour>().speed;
        }
        else
        {
            // For layers up to ceramic, bloonSpeeds needs at least 11 entries.
            speed = bloonSpeeds[(int)currentLayer];
        }
        TestDisplay();
    }

    void TestDisplay()
    {
        // A MOAB keeps its prefab's own sprite.
        if (currentLayer == Layer.moab)
            return;
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        switch (currentLayer)
        {
            case Layer.lead:
                spriteRenderer.sprite = sprites[1];
                break;
            case Layer.zebra:
                spriteRenderer.sprite = sprites[2];
                break;
            case Layer.rainbow:
                spriteRenderer.sprite = sprites[3];
                break;
            case Layer.ceramic:
                spriteRenderer.sprite = sprites[4];
                break;
            default:
                spriteRenderer.sprite = sprites[0];
                break;
        }

        // Lead has no case here, so its tint stays as it was.
        switch (currentLayer)
        {
            case Layer.red:
                spriteRenderer.color = Color.red;
                break;
            case Layer.blue:
                spriteRenderer.color = Color.blue;
                break;
            case Layer.green:
                spriteRenderer.color = Color.green;
                break;
            case Layer.yellow:
                spriteRenderer.color = Color.yellow;
                break;
            case Layer.pink:
                spriteRenderer.color = Color.magenta;
                break;
            case Layer.black:
                spriteRenderer.color = Color.black;
                break;
            case Layer.white:
                spriteRenderer.color = Color.white;
                break;
            case Layer.zebra:
            case Layer.rainbow:
            case Layer.ceramic:
                spriteRenderer.color = Color.white;
                break;
        }
    }

    
    /// <summary>
    /// Number of children a layer splits into, also used as the multiplier in the lives count.
    /// </summary>
    int BloonsInside(Layer layer)
    {
        switch (layer)
        {
            case Layer.black:
            case Layer.white:
            case Layer.zebra:
            case Layer.rainbow:
            case Layer.ceramic:
                return 2;
            case Layer.moab:
                return 4;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Sets up a fresh or reused bloon: layer, health, look and path position, then applies any
    /// overflow damage. spaceOffset shifts the bloon 0.2 units per step toward its waypoint so
    /// siblings don't stack; for example, offset 2 moves it 0.4 units.
    /// </summary>
    public void InitialiseBloon(Layer layer, bool isCamo = false, int overflowDamage = 0, int pathPointIndex = 0, int spaceOffset = 0)
    {
        _resourceManagement = GameObject.FindWithTag("GameManager").GetComponent<ResourceManagement>();
        audioSource = GameObject.FindWithTag("GameManager").GetComponent<AudioSource>();
        currentLayer = layer;
        // sprite initialisation, before any overflow damage is taken.
        SetLayerHealth();
        BloonOutput();
        this.pathIndex = pathPointIndex;
        this.isCamo = isCamo;
        // space layers
        Vector2 facingDir = (PathContainer.pathPoints[pathIndex].position - this.transform.position).normalized;
        transform.position += (Vector3)facingDir * (0.2f * spaceOffset);
        Hit(overflowDamage, null);
    }

    private bool isSplitLayer(Layer layer)
    {
        // These are the same layers for which BloonsInside returns more than 1.
        if (layer == Layer.zebra || layer == Layer.moab || layer == Layer.ceramic ||
            layer == Layer.black || layer == Layer.white || layer == Layer.rainbow)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Zebra and MOAB take their own routes. Other split layers clone this object BloonsInside
    /// minus one times and reuse this object as the last child. Example: a ceramic makes one clone
    /// and turns itself into the second rainbow, with spacing indexes 1 and 0 and the same overflow
    /// damage.
    /// </summary>
    void SplitBloon(Layer layer, int overflowDamage)
    {
        if (layer == Layer.zebra)
        {
            SplitZebras(overflowDamage);
            return;
        }

        if (layer == Layer.moab)
        {
            MarkAsPopped();
            // BigBloonBehaviour spawns the ceramics and removes this bloon from the round list.
            this.GetComponent<BigBloonBehaviour>().Popped(overflowDamage, pathIndex);
            Destroy(gameObject);
            return;
        }

        
        for (int i = 1; i < BloonsInside(layer); i++)
        {
            GameObject bloon = Instantiate(this.gameObject, transform.position, Quaternion.identity);
            bloon.GetComponent<bloon>().InitialiseBloon(GetNextLayer(layer), isCamo, overflowDamage, pathIndex, i);
        }
        InitialiseBloon(GetNextLayer(layer), isCamo, overflowDamage, pathIndex, 0);
    }

    private void SplitZebras(int overflowDamage)
    {
        // A zebra splits into one black, which is this object, and one white, the clone, instead
        // of two identical children.
        InitialiseBloon(Layer.black, isCamo, overflowDamage, pathIndex, 0);
        GameObject bloon = Instantiate(this.gameObject, transform.position, Quaternion.identity);
        bloon.GetComponent<bloon>().InitialiseBloon(Layer.white, isCamo, overflowDamage, pathIndex, 1);
    }
    
    /// <summary>
    /// Lives for a bloon that leaks. Example: pink gives 1 plus yellow's 4, so 5, and black gives 1
    /// + 2 × 5 = 11.
    /// </summary>
    private int GetHealthLeft()
    {
        return AddHealthOfLayer(currentLayer, true);
    }

    /// <summary>
    /// isStart uses the live layerHealth for the top layer, and deeper layers use their full
    /// health; red returns 1 either way. Zebra counts two blacks, which matches its real black and
    /// white, since both total 11. Example: ceramic is 10 + 2 × rainbow 47 = 104.
    /// </summary>
    private int AddHealthOfLayer(Layer layer, bool isStart = false)
    {
        if (layer == Layer.red)
            return 1;
        int health = 0;
        if (isStart)
        {
            health += layerHealth;
        }
        else
        {
            health += GetLayerHealth(layer);
        }
        
        health += AddHealthOfLayer(GetNextLayer(layer)) * BloonsInside(layer);
        return health;
    }
}
