/*
 * Pools chip effect objects, one free list per prefab, and prewarms four of each in Start. show
 * places one chip on every cell of a group, taking each from the pool for prefab 0 or making a new
 * one, and plays one sound on the first chip, chosen by group size. hide returns a chip to the
 * list its id names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 方塊塊體特效的來源
/// </summary>
public sealed class CellChipFX : MonoBehaviour {
    //方塊塊體特效目的地取得
    //每行進來的方塊緊鄰在一起為一群，而方塊塊體特效目的地取得是屬於這群來取得

    public GameObject[] prefabCellChips;
    /// <summary>
    /// Index i holds the inactive chips made from prefabCellChips[i].
    /// </summary>
    private LinkedList<CellChip>[] pool; // 緩衝池

    public AudioClip[] chipClips;

    void Awake() {
        int count = prefabCellChips.Length;
        pool = new LinkedList<CellChip>[count];
        for (int i = 0; i < count; i++) {
            pool[i] = new LinkedList<CellChip>();
        }
    }

    void Start() {
        for (int k = 0, p = pool.Length; k < p; k++) {
            for (int i = 0; i < 4; i++) {
                hide(makeOne(k));
            }
        }
    }

    private CellChip makeOne(int index) {
        GameObject go = GameObject.Instantiate(prefabCellChips[index]) as GameObject;
        go.transform.parent = transform;
        CellChip chip = go.GetComponent<CellChip>();
        // hide uses this id to return the chip to its own list.
        chip.id = index;
        return chip;
    }

    // group 是一群小方塊
    public void show(LinkedList<Cell> group) {
        CellChip selectOne = null;
        foreach (var p in group) {
            CellChip chip = null;
            // show only ever takes from prefab 0's list; makeOne falls back to prefab 0 when it is
            // empty.
            var goodChips = pool[0];
            if (goodChips.Count > 0) {
                chip = goodChips.First.Value;
                goodChips.RemoveFirst();
                chip.gameObject.SetActive(true);
            } else {
                chip = makeOne(0); //一顧幫你生一顆出來
            }

            chip.transform.position = p.transform.position;
            chip.show();

            if (selectOne == null) {
                selectOne = chip;
            }
        }

        if (selectOne != null && Main.Instance.soundEnable) {
            // Group size picks a band of four clips: 3 cells choose from 4 to 7, and 9 or more
            // from 12 to 15.
            int index = 0;
            int count = group.Count;
            if (count <= 2) {
                index = UnityEngine.Random.Range(0, 4);
            }
            else if (count <= 4) {
                index = UnityEngine.Random.Range(4, 8);
            }
            else if (count <= 8) {
                index = UnityEngine.Random.Range(8, 12);
            }
            else {
                index = UnityEngine.Random.Range(12, 16);
            }

            var ptrAudio = selectOne.GetComponent<AudioSource>();
            ptrAudio.clip = chipClips[index];
            ptrAudio.Play();
        }
    }

    public void hide(CellChip chip) {
        chip.gameObject.SetActive(false);
        pool[chip.id].AddLast(chip);
    }

    public void reset() {
        var comps = GetComponentsInChildren<CellChip>();
        foreach (var c in comps) {
            c.hide();
        }
    }
}
