/*
 * Once a chest opens and 0.35 s pass, it drops one configured item with 10% chance. Otherwise it
 * plays a huff sound at volume 0.6 with pitch 0.8 to 1.1 and emits 30 smoke particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EasterEggChest : MonoBehaviour
{
    public SoundEffectPlayer player;
    public AudioClip huffSound;
    public ItemType dropCoolItem;

    public ParticleSystem smokeParticles;

    public void HandleChestOpen()
    {
        StartCoroutine(ChestOpening());
    }

    IEnumerator ChestOpening()
    {
        yield return new WaitForSeconds(0.35f);

        if(Random.value < 0.1f)
        {
            GameUtil.SpawnItem(TreasureChest.DetermineChestDropPosition(transform),dropCoolItem,1);
        }
        else
        {
            player.PlayAudioClip(huffSound, 0.6f, Random.Range(0.8f,1.1f));
            smokeParticles.Emit(30);
        }
    }
}
