/*
 * Creature asset that adds base combat stats, per-rank kill thresholds, journal text, loot and a
 * start-hidden chance to EntityType. When enabled, it builds a tighter journal icon. It samples
 * 100 random points inside the journal sprite's rect and grows a box around every point whose
 * alpha is above 0.5. It then pads that box by 4 pixels, clamps it to the texture, and cuts a new
 * sprite from the same texture. GetRankKillRequirements uses the game-wide defines for any rank
 * whose own value is zero or negative.
 */
using UnityEngine;

namespace BelowTheStone {

	[CreateAssetMenu(fileName = "Creature Entity", menuName = "Below The Stone/Creature Entity", order = 1)]
	public class CreatureEntityType : EntityType {

		[Header("Base Stats")]
		#region BaseStatsFields
		[SerializeField] private int baseHealth = 10;
		[SerializeField] private int baseDamage = 10;
		[SerializeField] private int baseRangedDamage = 10;
		[SerializeField] private float baseKnockback = 1f;

		[SerializeField] private float braveryChance = 1f;

		/// <summary>
		/// Three ranks, each defaulting to -1, which GetRankKillRequirements treats as "use the
		/// global value".
		/// </summary>
		[SerializeField]
		private int[] rankKillRequirements = new int[3]
		{
			-1,
			-1,
			-1,
		};
		#endregion
		public int BaseHealth {
			get {
				return baseHealth;
			}
		}
		public int BaseDamage {
			get {
				return baseDamage;
			}
		}
		public int BaseRangedDamage {
			get {
				return baseRangedDamage;
			}
		}
		public float BaseKnockback {
			get {
				return baseKnockback;
			}
		}
		public float BraveryChance {
			get {
				return braveryChance;
			}
		}

		[Header("Info")]
		#region InfoFields
		[TextArea(1, 3)]
		[SerializeField] private string journalDescription;
		[SerializeField] private Sprite journalSprite;
		[SerializeField] private float startHiddenChance = 0.0f;
		#endregion

		/// <summary>
		/// JournalSprite returns this generated crop, not the journalSprite field itself.
		/// </summary>
		private Sprite _generatedJournalSpriteIcon;

		public float StartHiddenChance => startHiddenChance;

		public WeightedLoot Loot => loot;

		public string JournalDescription {
			get { return journalDescription; }
		}

		public Sprite JournalSprite {
			get { return _generatedJournalSpriteIcon; }
		}

		[SerializeField]
		private WeightedLoot loot;

		private void OnEnable() {
			// The box starts as a zero-size rect at the sprite's centre, so the centre is always
			// inside it. If no opaque point is hit, padding alone gives an 8×8 box around the
			// centre.
			if (journalSprite == null) {
				return;
			}
			Rect spriteSquare = new Rect(journalSprite.rect.center, Vector2.zero);
			// Sampling is random, so the box can differ from one load to the next and can miss
			// small opaque areas.
			for (int i = 0; i < 100; i++) {
				Vector2 point = Rand.PointIn2DRange(
					journalSprite.rect.xMin,
					journalSprite.rect.xMax,
					journalSprite.rect.yMin,
					journalSprite.rect.yMax
					);
				Vector2Int pixelPoint = Vector2Int.FloorToInt(point);
				// GetPixel needs the texture to be CPU-readable, so journalSprite's texture must
				// have Read/Write enabled.
				if (journalSprite.texture.GetPixel(pixelPoint.x, pixelPoint.y).a > 0.5f) {
					spriteSquare.xMin = Mathf.Min(spriteSquare.xMin, point.x);
					spriteSquare.yMin = Mathf.Min(spriteSquare.yMin, point.y);
					spriteSquare.xMax = Mathf.Max(spriteSquare.xMax, point.x);
					spriteSquare.yMax = Mathf.Max(spriteSquare.yMax, point.y);
				}
			}

			// General Padding around selected sprite
			spriteSquare.xMin = Mathf.Max(spriteSquare.xMin - 4, 0);
			// Clamping keeps the padded box inside the texture; for example, xMax 126 on a
			// 128-wide texture becomes min(130, 127) = 127.
			spriteSquare.xMax = Mathf.Min(spriteSquare.xMax + 4, journalSprite.texture.width - 1);
			spriteSquare.yMin = Mathf.Max(spriteSquare.yMin - 4, 0);
			spriteSquare.yMax = Mathf.Min(spriteSquare.yMax + 4, journalSprite.texture.height - 1);

			// The new sprite references journalSprite's texture and differs only in the rect cut
			// from it.
			Sprite generatedJournalIcon = Sprite.Create(journalSprite.texture, spriteSquare, new Vector2(0.5f, 0.5f));

			_generatedJournalSpriteIcon = generatedJournalIcon;
		}

		/// <summary>
		/// Index must be 0–2. For example, a stored value of -1 at index 1 returns
		/// gameDefines.rankKillRequirements[1], while a stored 25 returns 25.
		/// </summary>
		public int GetRankKillRequirements(int index) {
			if(rankKillRequirements[index] <= 0) {
				return GameState.current.gameDefines.rankKillRequirements[index];
			}
			return rankKillRequirements[index];
		}
	}
}
