/*
 * Creates one copy of the prefab that survives scene loads. The static flag stops later instances
 * of this script from creating another copy.
 */
using UnityEngine;

public class MyDontDestroyObject : MonoBehaviour {

  public Object prefab;
  private GameObject prefabClone;

  private static bool IsHaveCreat = false;

  void Awake() {
    if (IsHaveCreat == false) {
      prefabClone = (GameObject)Object.Instantiate(prefab);
      IsHaveCreat = true;

      DontDestroyOnLoad(prefabClone);
    }
  }

	void Start () {
	
	}
	
}
