/*
 * Base for items that sit on a Cell: Start caches the Animator and then calls init, and affect
 * notifies Main before any subclass effect runs.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour {
    public Cell host;
    protected Animator animator;
	// Use this for initialization
	void Start () {
	    animator = GetComponent<Animator>();
		init();
	}
	
	protected abstract void init();
	public virtual void affect()
	{
		Main.Instance.notifyItemAffect(this);
	}
    public abstract void over();
}
