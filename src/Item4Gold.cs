/*
 * Flies a coin along a random Bézier curve to Main's gold counter, then credits a coin and
 * destroys itself on arrival.
 */
using UnityEngine;

public class Item4Gold : MonoBehaviour
{
    public AnimationCurve moveCurve;
    public float moveDelay=0.5f;
    public int goldValue = 10;
    public void fly()
    {
        renderer.sortingLayerName = "FX";


        animation.Play("fly");
        Vector3 startPoint=transform.position;
        Vector3 endPoint = Main.Instance.goldLocationTrans.position;
        // dir points from the target back toward the start. p2 overshoots away from the target by
        // 0.5 to 4 units, and p1 swings sideways by 0.5 to 2.5 units on a random side, so each
        // coin takes a different arc.
        Vector3 dir=(startPoint-endPoint).normalized;
        Vector3 normal = new Vector3(-dir.y, dir.x, dir.z);
        Vector3 p2 = startPoint + dir * Random.Range(0.5f, 4);
        Vector3 p1 = startPoint + normal * (Random.Range(0, 2) == 0 ? 1 : -1) * Random.Range(0.5f, 2.5f);
        LTBezierPath path = new LTBezierPath(new Vector3[] { startPoint, p1, p2, endPoint });
        LTDescr d = LeanTween.move(gameObject, path.pts, Random.Range(0.8f, 1.4f));
        d.onComplete = moveComplete;
        d.setEase(moveCurve);
    }

    void moveComplete()
    {
        Main.Instance.receiveCoin();
        Destroy(gameObject);
    }
}
