using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class NpcDialogTests : SocialTest
    {
        private static DialogData Dialog(string speaker, params string[] lines) =>
            Asset<DialogData>(d =>
            {
                d.entries = lines.Select(l => new DialogData.DialogEntry { speakerName = speaker, text = l }).ToArray();
            });

        /// <summary>An NPC in the kingdom: Interactor, the bubble trigger and NpcInteractor with its dialogs.</summary>
        private T Npc<T>(Vector3 position, DialogData intro, DialogData repeat, Sprite[] bubble) where T : NpcInteractor
        {
            var go = new GameObject("Kroz");
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<KrozNPC>();
            var trigger = go.AddComponent<CharacterInteractTrigger>();
            Set(trigger, "iconRenderer", Obj<SpriteRenderer>("Bubble", go.transform));
            Set(trigger, "iconAnimation", bubble);
            var npc = go.AddComponent<T>();
            Set(npc, "charTrigger", trigger);
            Set(npc, "dialogIntro", intro);
            Set(npc, "dialogRepeat", repeat);
            var interactor = go.AddComponent<Interactor>();
            Set(interactor, "interactCollider", go.AddComponent<BoxCollider2D>());
            Set(interactor, "hoverEffect", Obj<SpriteHoverEffect>("Outline", go.transform, h => h.spriteRenderer = h.gameObject.AddComponent<SpriteRenderer>()));
            Set(interactor, "characterTrigger", trigger);
            ((UnityEvent)Get(interactor, "OnInteract")).AddListener(trigger.Interact);
            go.SetActive(true);
            return npc;
        }

        private static int Revealed(TMP_Text text) =>
            Enumerable.Range(0, text.textInfo.characterCount)
                .Count(i => text.textInfo.characterInfo[i].isVisible && text.textInfo.meshInfo[0].colors32[4 * i].a == 255);

        private static void Tap(string control)
        {
            HostInput.Press(control);
            EngineHost.Step();
            HostInput.Release(control);
            EngineHost.Step();
        }

        [Fact]
        public void TalkingToAnNpcInRangeTypesItsDialogAndClosesIt()
        {
            Boot();
            Scene(GameState.Type.kingdom);
            Hud hud = BuildHud();
            Obj<GameplayDefaults>("Gameplay Defaults", null, g =>
                Set(g, "interactionLabel", Obj<InteractionLabel>("Interaction Label", null, l => Set(l, "label", l.gameObject.AddComponent<TextMeshPro>()))));
            Player(Vector3.zero);
            Sprite[] bubble = { Spr(8), Spr(8), Spr(8) };
            DialogData intro = Dialog("Kroz", "Welcome, miner.", "The caves await.");
            RandomDialogData repeat = Asset<RandomDialogData>(r =>
            {
                r.entries = new[] { new DialogData.DialogEntry { speakerName = "Kroz" } };
                Set(r, "randomDialogsFile", new System.Collections.Generic.List<TextAsset> { new TextAsset("Back again?\n") });
            });
            NpcInteractor kroz = Npc<NpcInteractor>(new Vector3(1, 0, 0), intro, repeat, bubble);
            EngineHost.Step(20);

            // in range: the label and the speech bubble show
            InteractionLabel label = GameplayDefaults.InteractionLabel;
            Assert.True(label.Shown);
            Assert.Equal("Use <color=#E9B971>(E)</color>", ((TMP_Text)Get(label, "label")).text);
            Assert.Equal(bubble[2], ((SpriteRenderer)Get(kroz.GetComponent<CharacterInteractTrigger>(), "iconRenderer")).sprite);

            // E opens the intro dialog; once shown its first line types out
            Tap("<Keyboard>/e");
            Assert.True(MasterUI.DialogShown);
            EngineHost.Step(15);
            hud.Dialog.OnShowAnimationEnd();
            TMP_Text text = (TMP_Text)Get(hud.Dialog, "labelText");
            Assert.Equal("Kroz", ((TMP_Text)Get(hud.Dialog, "labelSpeaker")).text);
            Assert.Equal("Welcome, miner.", text.text);
            EngineHost.Step(6);
            int typed = Revealed(text);
            Assert.InRange(typed, 1, 13);
            Tap("<Keyboard>/space");
            Assert.Equal(14, Revealed(text));
            Tap("<Keyboard>/space");
            Assert.Equal("The caves await.", text.text);
            Tap("<Keyboard>/space");
            Tap("<Keyboard>/space");
            Assert.False(MasterUI.DialogShown);
            Assert.True(Session.NpcVisited("Kroz"));

            // the next talk uses the repeat dialog, a line picked from its text file
            EngineHost.Step(30);
            Tap("<Keyboard>/e");
            EngineHost.Step(15);
            Assert.True(MasterUI.DialogShown);
            Assert.Equal("Back again?", text.text);
        }
    }
}
