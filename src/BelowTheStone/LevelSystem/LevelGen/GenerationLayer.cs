/*
 * Base class for a level generation pass: each subclass overrides GenerateLayer to modify the
 * level and reports Progress, which is -1 before the pass starts.
 */
namespace BelowTheStone.LevelSystem.LevelGen
{
    public abstract class GenerationLayer
    {
        public LevelGenerator parentGenerator;

        public abstract void GenerateLayer(Level generatingLevel, int seed = 0);

        public virtual string GenerationName => GetType().Name;

        public float Progress = -1f;
    }
}
