/*
 * Moves one bloon along the shared waypoint array, peels its layers when hit, and either splits it
 * into child bloons or charges lives when it leaks. A spawner instantiates the prefab and must
 * call InitialiseBloon before Unity runs Start, because InitialiseBloon finds the resource manager
 * that Start registers with. After that, Hit drives everything: it spends damage layer by layer,
 * pays money per layer, and then swaps the layer in place, destroys the bloon, or hands leftover
 * damage to clones made by SplitBloon. BloonOutput then resets speed, sprite and colour from the
 * current layer.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;

public class BloonsMedium : MonoBehaviour
{
    [Header("Bloon Info")]
    public float speed;
    /// <summary>
    /// Indexed by the Layer enum's integer value, so it needs one entry per layer, from red at 0 to
    /// ceramic at 10.
    /// </summary>
    public float []bloonSpeeds;
    public bool isCamo;

    [Header("Layers info")]
    public Layer currentLayer;
    /// <summary>
    /// Hits left on the current layer; it is set from GetLayerHealth only when InitialiseBloon
    /// runs.
    /// </summary>
    public int layerHealth;

    /// <summary>
    /// TestDisplay reads indices 0 to 4: 0 for the colour-tinted plain layers, then lead, zebra,
    /// rainbow and ceramic.
    /// </summary>
    public Sprite[] sprites;

    [Header("path")]
    public int pathIndex;
   
    [Header("round scaling")]
    public int spawnRound;

    [Header("audio")]
    public AudioSource audioSource;

    [Header("Damage/Lives Lost Linking")]
    public ResourcesMediumManagement livesLost;

    /// <summary>
    /// Set once the bloon is popped or split, so later Hit calls in the same frame, before the
    /// deferred Destroy takes effect, do nothing.
    /// </summary>
    private bool isPopped;


    private ResourcesMediumManagement _resourceManagement;

    /// <summary>
    /// Start runs after the spawner's InitialiseBloon call, so _resourceManagement is already set
    /// here.
    /// </summary>
    void Start()
    {
        // Registering here lets the manager see when a round's balloons are all gone.
        _resourceManagement.bloonsInRound.Add(this);

        if (livesLost == null)
        {
            livesLost = FindObjectOfType<ResourcesMediumManagement>();
        }
    }
    private void Update() {
        MoveAlongPath();
    }
    void MoveAlongPath()
    {
        Transform target = PathContainerMedium.pathPointsinMedium[pathIndex];
        // Vector2.MoveTowards never overshoots, so the bloon lands exactly on the waypoint in the
        // frame it comes within one step; assigning the Vector2 result sets z to zero.
        transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

        // Reaching a waypoint advances the index; passing the last one means the bloon has leaked.
        if (transform.position == PathContainerMedium.pathPointsinMedium[pathIndex].position) {
            pathIndex++;

            if (pathIndex == PathContainerMedium.pathPointsinMedium.Length) {
                // Lives are charged before removal and Destroy, while the layer and layerHealth
                // still describe what got through.
                DealDamage();
                _resourceManagement.bloonsInRound.Remove(this);
                Destroy(gameObject);
            }
        }
    }
    void DealDamage() {
        // The lives lost equal every hit left in this bloon and all the children it would split
        // into, as totalled by GetHealthLeft.
        livesLost.LivesDecrement(GetHealthLeft());
        Debug.Log("The player has lost lives");
        
        print($"{GetHealthLeft()} lives would be lost");
    }
    
    public enum Layer {
        red, blue, green, yellow, pink, black, white, lead, zebra, rainbow, ceramic
    }

    /// <summary>
    /// A ceramic layer takes 10 hits and every other layer takes 1.
    /// </summary>
    int GetLayerHealth(Layer layer) 
    { 
        if(layer == Layer.ceramic)
        {
            return 10;
        }


        return 1;
    }

    void SetLayerHealth() {
        layerHealth = GetLayerHealth(currentLayer);
    }

    /// <summary>
    /// Example: a pink bloon with layerHealth 1 hit for 3 pops three times: pink to yellow (damage
    /// left 2), yellow to green (1), green to blue (0). The loop then ends and BloonOutput applies
    /// blue's speed and look. A null tower, as passed for overflow damage from InitialiseBloon,
    /// earns no pop credit.
    /// </summary>
    public void Hit(int damage, TowerMedium tower) {
        if(isPopped) {
            return;
        }
        bool isDamaged = false;
        while (damage > 0) {
            // A hit that meets or exceeds the layer's health pops it and carries the surplus on; a
            // smaller hit only wears the layer down.
            if(layerHealth <= damage) {
                damage = damage - layerHealth;
                isDamaged = true;
                if (tower != null) {
                    tower.AddPop();
                }
                _resourceManagement.IncreaseMoney();
        
                // Split layers pass the remaining damage to new bloons made by SplitBloon, and
                // this one is retired instead of peeling further.
                if(isSplitLayer(currentLayer))
                {
                    _resourceManagement.bloonsInRound.Remove(this);
                    MarkAsPopped();
                    SplitBloon(currentLayer, damage);
                    return;
                }

                // Red has no next layer, so popping it destroys the bloon.
                if (NextLayer() == false) {
                    MarkAsPopped();
                    _resourceManagement.bloonsInRound.Remove(this);
                    Destroy(gameObject);
                    return;
                }
            } else {
                layerHealth = layerHealth - damage;
                damage = 0;
            }
        }

        // Speed and sprite are refreshed only when at least one layer popped, so a partial hit on
        // ceramic changes nothing visible.
        if(isDamaged) {
            BloonOutput();
            audioSource.Play();
        }
    }

    /// <summary>
    /// audioSource is the game manager's shared AudioSource, fetched in InitialiseBloon.
    /// </summary>
    void MarkAsPopped() {
        isPopped = true;
        audioSource.Play();
    }

    /// <summary>
    /// Black and white both peel to pink, and lead and zebra peel to black. Red maps to itself, but
    /// every caller stops at red before using the result.
    /// </summary>
    Layer GetNextLayer(Layer layer) {
        switch(layer) {
            case Layer.red: return Layer.red;
            case Layer.blue: return Layer.red;
            case Layer.green: return Layer.blue;
            case Layer.yellow: return Layer.green;
            case Layer.pink: return Layer.yellow;

            case Layer.black: return Layer.pink;
            case Layer.white: return Layer.pink;

            case Layer.lead:
            case Layer.zebra: return Layer.black;

            case Layer.rainbow: return Layer.zebra;
            case Layer.ceramic: return Layer.rainbow;
        }

        return Layer.red;
    }

    bool NextLayer () {
        if(currentLayer == Layer.red) {
            return false;
        }

        currentLayer = GetNextLayer(currentLayer);
        return true;
    }


    /// <summary>
    /// Called after any layer change and once during InitialiseBloon.
    /// </summary>
    void BloonOutput()
    {
        speed = bloonSpeeds[(int)currentLayer];
        TestDisplay();
    }

    void TestDisplay()
    {
        SpriteRenderer spriteR = gameObject.GetComponent<SpriteRenderer>();

        // The colour is chosen separately from the sprite; lead leaves the colour as it was.
        switch(currentLayer)
        {
            case Layer.lead:
                spriteR.sprite = sprites[1];
                break;

            case Layer.zebra:
                spriteR.sprite = sprites[2];
                break;

            case Layer.rainbow:
                spriteR.sprite = sprites[3];
                break;

            case Layer.ceramic:
                spriteR.sprite = sprites[4];
                break;

            default:
                spriteR.sprite = sprites[0];
                break;
        }

        switch(currentLayer)
        {
            case Layer.red:
                spriteR.color = Color.red;
                break;

            case Layer.blue:
                spriteR.color = Color.blue;
                break;

            case Layer.green:
                spriteR.color = Color.green;
                break;

            case Layer.yellow:
                spriteR.color = Color.yellow;
                break;

            case Layer.pink:
                spriteR.color = Color.magenta;
                break;

            case Layer.black:
                spriteR.color = Color.black;
                break;

            case Layer.white:
                spriteR.color = Color.white;
                break;

            case Layer.lead:
                break;

            case Layer.zebra:
            case Layer.rainbow:
            case Layer.ceramic:
                spriteR.color = Color.white;
                break;
        }
    }

    /// <summary>
    /// Layers that split make two children; the rest count as one when health is totalled.
    /// </summary>
    int BloonsInside(Layer layer)
    {
        if(layer == Layer.black || layer == Layer.white || layer == Layer.zebra || layer == Layer.rainbow || layer == Layer.ceramic) {
            return 2;
        }

        return 1;
    }

    /// <summary>
    /// overflowDamage is applied at once through Hit. pathPointIndex lets a child resume at its
    /// parent's waypoint, and spaceOffset moves it that many units toward that waypoint so that
    /// split siblings do not overlap.
    /// </summary>
    public void InitialiseBloon(Layer layer, int overflowDamage = 0, int pathPointIndex = 0, int spaceOffset = 0) 
    {
        // Requires an object tagged GameManagerMedium carrying the resource manager.
        _resourceManagement = GameObject.FindWithTag("GameManagerMedium").GetComponent<ResourcesMediumManagement>();
        audioSource = GameObject.FindWithTag("GameManagerMedium").GetComponent<AudioSource>();
        currentLayer = layer;
        SetLayerHealth();
        BloonOutput(); 
        pathIndex = pathPointIndex;

        Vector2 directionOfPath = (PathContainerMedium.pathPointsinMedium[pathIndex].position - transform.position).normalized;

        //Used to test if the script and path is running or not.
        Debug.Log("the Bloons in the medium level are working mann");
        // Child i of a split starts i units further along, for example 0 and 1 for the two pinks
        // from a black.
        transform.position += (Vector3)directionOfPath * (1 * spaceOffset);
        Hit(overflowDamage, null);
    }


    bool isSplitLayer(Layer layer) {
        if (layer == Layer.black || layer == Layer.white || layer == Layer.zebra || layer == Layer.rainbow || layer == Layer.ceramic) {
            return true;
        }
        return false;
    }

    void SplitBloon(Layer layer, int overflowDamage)
    {
        if(layer == Layer.zebra) {
            SplitZebras(overflowDamage);
            return;
        }

        for(int i = 0; i < BloonsInside(layer); i++) {
            // Each clone copies this GameObject, then InitialiseBloon resets its layer, health and
            // look and applies the leftover damage.
            Instantiate(gameObject, transform.position, quaternion.identity).GetComponent<BloonsMedium>().InitialiseBloon(GetNextLayer(layer), overflowDamage, pathIndex, i);
        }
        
        Destroy(gameObject);
    }

    /// <summary>
    /// Zebra is the only layer that splits into two different layers: one black at offset 0 and one
    /// white at offset 1.
    /// </summary>
    void SplitZebras(int overflowDamage)
    {
        Instantiate(gameObject, transform.position, Quaternion.identity).GetComponent<BloonsMedium>().InitialiseBloon(Layer.black, overflowDamage, pathIndex, 0);
        Instantiate(gameObject, transform.position, Quaternion.identity).GetComponent<BloonsMedium>().InitialiseBloon(Layer.white, overflowDamage, pathIndex, 1);
        Destroy(gameObject);
    }

    int GetHealthLeft()
    {
        return AddHealthOfLayer(currentLayer, true);
    }

    /// <summary>
    /// Totals the hits from this layer down to red, multiplying each child's total by BloonsInside;
    /// only the top call (isStart) uses the bloon's own layerHealth. Example for a fresh ceramic:
    /// blue 2, green 3, yellow 4, pink 5, black 11, zebra 1+11*2=23, rainbow 47, ceramic
    /// 10+47*2=104.
    /// </summary>
    int AddHealthOfLayer(Layer layer, bool isStart = false)
    {
        if(layer == Layer.red) {
            return 1;
        }

        int overallHealth = 0;

        if (isStart) {
            overallHealth = overallHealth + layerHealth;
        } else {
            overallHealth = overallHealth + GetLayerHealth(layer);
        }
        overallHealth = overallHealth + (AddHealthOfLayer(GetNextLayer(layer)) * BloonsInside(layer));

        return overallHealth;
    }
}
