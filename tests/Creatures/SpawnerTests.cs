// J19 Creatures and AI: a creature spawner near the player fills up with creatures on open tiles, replaces the killed ones
// up to its limit, and kills them all at the end.
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class SpawnerTests : CreatureTest
    {
        [Fact]
        public void TheSpawnerPutsCreaturesOnOpenTilesKeepsThemToItsLimitAndKillsThemAll()
        {
            ItemDropEntity();
            var type = CreatureType("cave_bat", 5, Asset<ItemType>("wing", "Item"));
            Set(type, "entityPrefabVariants", new List<GameObject> { Creature("Bat", Vector2.zero, 5, type, asPrefab: true) });
            var player = Player(new Vector2(1.5f, 0.5f));
            Level level = Cave(player.transform, (x, y) => ((x + y) & 1) == 0); // rock every other tile
            var info = Set(Set(new EntitySpawnInfo(), "entityType", type), "spawnCount", new RangeInt(2, 3));

            var go = new GameObject("Spawner");
            go.SetActive(false);
            go.transform.position = new Vector2(1.5f, 0.5f);
            var spawner = go.AddComponent<CreatureEntitySpawner>();
            Set(spawner, "entitiesToSpawn", new[] { info });
            Set(spawner, "spawnAutomatically", true);
            Set(spawner, "calculateSpawnPosition", true);
            Set(spawner, "spawnRadius", 4f);
            Set(spawner, "spawnCooldown", 1f);
            Set(spawner, "trackingRadius", 20f);
            go.SetActive(true);
            CreatureObject[] Bats() => Resources.FindObjectsOfTypeAll<CreatureObject>().Where(c => c.gameObject.activeInHierarchy && c.EntityType == type && c.IsAlive).ToArray();

            EngineHost.Step(2);
            CreatureObject[] bats = Bats();
            Assert.Equal(3, bats.Length);
            foreach (var bat in bats)
            {
                Assert.True(level.GetTile(new BlockPosition((Vector2)bat.transform.position)).BlockState.IsAir, "in rock at " + bat.transform.position);
                Assert.Equal(5, bat.Health.value);
            }

            // a killed bat drops nothing (drops off) and is replaced after the cooldown, two at a time but never past three
            bats[0].GetComponent<DamageReciever>().DealDamage(10f);
            EngineHost.Step(2);
            Assert.Null(Resources.FindObjectsOfTypeAll<EntityObject>().FirstOrDefault(e => e.gameObject.activeInHierarchy && e.EntityData.EntityType.NameID == "item_drop"));
            Assert.Equal(2, spawner.SpawnedCount);
            EngineHost.Step(70);
            Assert.Equal(3, Bats().Length);
            Assert.Equal(3, spawner.SpawnedCount);

            spawner.KillAll(true);
            EngineHost.Step(2);
            Assert.Empty(Bats());
            Assert.False(spawner.enabled);
        }
    }
}
