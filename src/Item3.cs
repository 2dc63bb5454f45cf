/*
 * Tap-to-hit item: affect detaches it, brings its fish sprites, tail and a dimming pad to the
 * front layer, pauses Main and enables its collider. Each hitDown spawns a cell of Main's current
 * type and throws it with random force and spin; the cell later explodes through Item3_Cell. Each
 * hit also plays a random hurt animation at reduced speed. Destroying the item resumes Main, hides
 * the pad and lets the board fall.
 */
using UnityEngine;

public class Item3 : Item
{
    public GameObject cellPrefab;
    public Vector2 lifetime;
    public Vector2 power;
    public Vector2 powerTorque;
    public float hurtSpeedRatio = 0.4f;
    public float hurtDuration = 0.3f;
    public GameObject tail;
    public GameObject fish0;
    public GameObject fish1;
    public GameObject fish2;
    public AudioClip[] clips;
    float hurtClock = 0;
    int lastAnimIndex=0;
    public bool isClickss=false;
    protected override void init()
    {

    }

    public override void affect()
    {
        base.affect();
        transform.parent = null;
        // Sorting orders step down by two, from the main fish at 500 through the trailing copies.
        // This keeps them above the pad at 480 and below the tail at 502.
        tk2dSprite fish = GetComponentInChildren<tk2dSprite>();
        fish.renderer.sortingLayerName = "FG";
        fish.renderer.sortingOrder = 500;
        fish0.renderer.sortingLayerName = "FG";
        fish0.renderer.sortingOrder = 498;
        fish1.renderer.sortingLayerName = "FG";
        fish1.renderer.sortingOrder = 496;
        fish2.renderer.sortingLayerName = "FG";
        fish2.renderer.sortingOrder = 494;

        Color c=fish.color;
        c.a = 0;
        fish.color = c;

        animator.SetTrigger("act0");
        Main.Instance.pause();
        Main.Instance.showPad("FG", 480, "fsAlphaFadeIn");

        Collider col = GetComponentInChildren<Collider>();
        if (col != null)
        {
            col.enabled=true;
        }
        tail.SetActive(true);
        tail.renderer.sortingLayerName = "FG";
        tail.renderer.sortingOrder = 502;
        tail.particleSystem.Play();

        if (Main.Instance.soundEnable)
        {
            audio.Play();
        }
        
    }

    public void openFlySound()
    {
        if (Main.Instance.soundEnable)
        {
            audio.clip = clips[0];
            audio.Play();
        }
    }

    public override void over()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Undoes the pause and the pad set up in affect.
        CellMaster.Instance.fall();
        Main.Instance.hidePad();
        Main.Instance.resume();
    }

    public void hitDown()
    {
        // Hits are ignored while Main's setting flag is on.
        if (Main.Instance.setting)
        {
            return;
        }
        isClickss = true;
        GameObject obj = Instantiate(cellPrefab) as GameObject;
        Cell cell = obj.GetComponent<Cell>();
        cell.init();
        cell.change(Main.Instance.curType,false);
        cell.transform.position = transform.position;
        cell.setSpecialBecauseItem3();

        Item3_Cell c = obj.AddComponent<Item3_Cell>();
        c.lifetime = lifetime;

        Rigidbody2D rb=obj.rigidbody2D;
        rb.gravityScale = 1;
        rb.AddTorque(Random.Range(powerTorque.x, powerTorque.y));

        // Resetting the clock starts the slowed hurt window, which Update ends.
        hurtClock = 0;
        animator.speed = hurtSpeedRatio;
        Vector2 force=Vector2.zero;
        // Picks one of five hurt directions, and a repeat of the last one is bumped to the next
        // index. For example, 4 after 4 becomes 5 and wraps to 0.
        int randomIndex = Random.Range(0, 5);
        if (randomIndex == lastAnimIndex)
        {
            randomIndex++;
            if (randomIndex > 4)
            {
                randomIndex = 0;
            }
        }
        switch (randomIndex)
        {
            case 0:
                animator.SetTrigger("hurt_fa0");
                force.Set(Random.Range(0.5f, 1.5f), Random.Range(0.5f, 1.5f));
                break;
            case 1:
                animator.SetTrigger("hurt_fa1");
                force.Set(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, -1.5f));
                break;
            case 2:
                animator.SetTrigger("hurt_fa2");
                force.Set(Random.Range(0.5f, 1.5f), Random.Range(-0.5f, 0.5f));
                break;
            case 3:
                animator.SetTrigger("hurt_fa3");
                force.Set(Random.Range(-0.5f, 0.5f), Random.Range(0.5f, 1.5f));
                break;
            case 4:
                animator.SetTrigger("hurt_fa4");
                force.Set(Random.Range(-0.5f, -1.5f), Random.Range(-0.5f, 0.5f));
                break;
        }
        // The direction vector is scaled by a random magnitude between power.x and power.y.
        rb.AddForce(force * Random.Range(power.x, power.y));
        lastAnimIndex = randomIndex;
        // The spawned cell grows from a fifth of its size to full size over 0.2 to 0.4 seconds.
        obj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        LeanTween.scale(obj, Vector3.one, Random.Range(0.2f, 0.4f));
        if (Main.Instance.soundEnable)
        {
            // Index 0 is kept for the fly sound, so hit sounds come from index 1 up to the last
            // clip; clips needs at least two entries.
            audio.PlayOneShot(clips[Random.Range(1, clips.Length)]);
        }
    }

    public void hitUp()
    {

    }

    public void callOver()
    {
        over();
    }

    //make the animation of fish into normal speed
    void Update()
    { if (hurtClock >= 0)
        {
            // A clock of -1 means no hurt window is active. Otherwise, after hurtDuration (0.3 s
            // by default) the animator goes back to normal speed.
            hurtClock += Time.deltaTime;
            if (hurtClock > hurtDuration)
            {
                animator.speed = 1;
                hurtClock = -1;
            }
        }
        
    }
}
