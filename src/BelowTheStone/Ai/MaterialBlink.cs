/*
 * Behavior Designer action that makes the creature's body sprite blink with a chosen material.
 * OnAwake finds the SpriteBlinker on the child at "Character Root/Body", and OnStart copies
 * interval, blink count and material into it. OnUpdate starts the blink and returns Success at
 * once, without waiting for the blinks to finish.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BelowTheStone.Ai
{
    public class MaterialBlink : BehaviorDesigner.Runtime.Tasks.Action
    {
        public SharedMaterial blinkMaterial;
        public SharedFloat interval = 0.075f;
        public SharedInt blinks = 3;

        private SpriteBlinker spriteBlinker;

        public override void OnAwake()
        {
            spriteBlinker = transform.Find("Character Root/Body").GetComponent<SpriteBlinker>();
        }

        public override void OnStart()
        {
            spriteBlinker.interval = interval.Value;
            spriteBlinker.blinks = blinks.Value;
            spriteBlinker.SetBlinkMaterial(blinkMaterial.Value);
        }

        public override TaskStatus OnUpdate()
        {
            spriteBlinker.Blink();
            return TaskStatus.Success;
        }
    }
}
