/*
 * An effect type whose logic adds nothing beyond the inherited Logic hooks. Its stats text is one
 * fixed sentence.
 */
using System.Text;

namespace BelowTheStone.EntityEffects
{
    public class GlowEffect : EffectType
    {
        public override EffectType.Logic CreateEffectLogic()
        {
            return new GlowLogic(this);
        }

        public class GlowLogic : EffectType.Logic<GlowEffect>
        {
            public GlowLogic(GlowEffect glow) : base(glow)
            {
            }
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
            sb.AppendFormat("Makes you glow.");
        }
    }
}
