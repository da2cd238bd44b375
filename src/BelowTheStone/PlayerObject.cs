/*
 * Runs the locally controlled player: it turns input into aim, movement, item handling and hotbar
 * changes, keeps animation flags and an escape-pod arrow in step with the creature, and tracks the
 * current biome and the best interactor. Awake publishes the instance as Client and wires up
 * components, the biome timer and the death counter. Update reads input each frame and stops early
 * while paused or dead, and FixedUpdate hands the movement vector to CharacterMover. Interactors
 * register and unregister themselves, and the best one is recomputed whenever the list or the aim
 * changes.
 */
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using BelowTheStone.Animation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;

namespace BelowTheStone
{
    [SelectionBase]
    public class PlayerObject : MonoBehaviour
    {
        /// <summary>
        /// Starts as keyboard so mouse aiming works before any scheme change is reported.
        /// </summary>
        private string controlScheme = "keyboard";

        /// <summary>
        /// Set in Awake; if several players exist, the last one to wake wins.
        /// </summary>
        static public PlayerObject Client { get; private set; }
        static public Health health { get; private set; }
        private CreatureObject creatureObject;
        public Health Health { get => creatureObject.Health; }
        private PlayerInventoryScript plyInv;
        public PlayerInventory PlayerInventory { get => plyInv.PlayerInventory; }
        public PlayerInventoryScript PlayerInventoryScript { get => plyInv; }
        public CreatureObject CreatureLogic { get => creatureObject; }
        public Material materialVegetation;
        public BiomeType CurrentBiome;
        public event Action OnBiomeChanged;
        private Timer biomeCheckTimer;
        private SpriteAnimationController animController;
        public float walkForce = 8f;
        public Transform escapeDirectionArrow;

        private EscapePod escapePod;

        private ItemEquipper itemEquipper;
        private Rigidbody2D rb;
        private CharacterMover mover;
        private Vector2 movementInput;
        private Vector2 aimDirection;
        public Vector2 AimDirection { get => aimDirection; }
        private Vector2 bodyAimDirection;

        private BTSControlls.PlayerActions playerActions;
        private List<Interactor> interactionCandidates;
        private Interactor bestInteractionCandidate;
        public Interactor BestInteractionCandidate { get => bestInteractionCandidate; }

        private void Update()
        {
            materialVegetation.SetVector("PlayerPosition", transform.position);
            // Animation flags are refreshed before the pause and death checks below, so death and
            // stun still show while input is ignored.
            animController.GetLogic<DeathAnimationLogic>().death = !creatureObject.IsAlive;
            animController.GetLogic<StunAnimationLogic>().stun = creatureObject.Stunned;
            if(escapePod)
            {
                Vector2 arrowDiection = escapePod.transform.position - transform.position;
                // The arrow appears only when the pod is more than 3 units away, and it is turned
                // so its up axis points at the pod.
                escapeDirectionArrow.gameObject.SetActive(arrowDiection.magnitude > 3.0f);
                if(arrowDiection.magnitude > 3.0f)
                {
                    Vector3 distance = escapePod.transform.position;
                    escapeDirectionArrow.rotation = Quaternion.LookRotation(Vector3.forward, distance - escapeDirectionArrow.position);
                }
            }
            if (Game.Paused)
                return;

            // Nothing below runs while paused or dead, including the biome timer tick.
            if (Client.CreatureLogic.IsAlive == false)
                return;

            // Items are held 0.3 above the pivot, and mouse body aim is measured from that point
            // rather than from the pivot.
            float itemHoldHeight = 0.3f;
            if (playerActions.enabled)
            {
                bool aimingWithStick = playerActions.Aim.IsPressed();
                bool aimingWithMouse = IsKeyboardAndMouse() && 
                    playerActions.AimMouse.IsPressed();
                // Stick aim wins over the mouse; with neither pressed, the previous aim is kept.
                if (aimingWithStick)
                {
                    Vector2 dir = playerActions.Aim.ReadValue<Vector2>();
                    // Body aim keeps the raw stick value and is normalized only when it is passed
                    // to the equipper.
                    bodyAimDirection = dir;
                    aimDirection = dir.normalized;
                    CalculateBestInteractionCandidate();
                }
                else if(aimingWithMouse)
                {
                    Vector2 mouseDiretion = CameraUtil.GetMouseInWorld() - (Vector2)transform.position;
                    bodyAimDirection = CameraUtil.GetMouseInWorld() - ((Vector2)transform.position + new Vector2(0, itemHoldHeight));
                    aimDirection = (CameraUtil.GetMouseInWorld() - (Vector2)transform.position).normalized;
                    CalculateBestInteractionCandidate();
                }
                CalculateMoveVector();
                animController.GetLogic<WalkingAnimationLogic>().movementDirection = movementInput;
                animController.orientationLogic.facingDirection = aimDirection;
                

                itemEquipper.SetItemHoldHeight(itemHoldHeight);
                itemEquipper.SetItemAimDirection(aimDirection);
                itemEquipper.SetItemBodyAimDirection(bodyAimDirection.normalized);

                // A click with an item on the cursor, away from the HUD, throws the whole cursor
                // stack into the world along the aim at 4.5 units per second, then empties the
                // slot.
                if (Input.GetMouseButtonDown(0) && !PlayerInventory.ClientCursorSlot.IsEmpty && !HudInteractionArea.Interaction)
                {
                    ItemStack itemStack = PlayerInventory.ClientCursorSlot.ItemStack;
                    ItemType itemType = itemStack.ItemType;
                    GameObject itemObj = GameUtil.SpawnItem(transform.position, itemType, itemStack.StackSize);
                    itemObj.GetComponent<Rigidbody2D>().velocity = aimDirection * 4.5f;
                    PlayerInventory.ClientCursorSlot.SetToEmpty();
                }
                if(playerActions.HotbarRight.triggered)
                {
                    // Right wins if both hotbar actions trigger in the same frame.
                    Game.SessionData.PlayerInventory.shiftHotbarSelection(1);
                }
                else if (playerActions.HotbarLeft.triggered)
                {
                    Game.SessionData.PlayerInventory.shiftHotbarSelection(-1);
                }
                biomeCheckTimer.TickTimer();
            }

            // Any mouse movement brings back the free cursor and leaves inventory organization
            // mode, clearing UI input and re-enabling player actions.
            if(BelowTheStoneMainLogic.UIActions.MouseDelta.IsPressed())
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                if(MasterUI.IsInventoryOrganizationMode)
                {
                    MasterUI.IsInventoryOrganizationMode = false;
                    Singleton<UI.UIInputManager>.Current.Clear();
                    BelowTheStoneMainLogic.PlayerActions.Enable();
                }
            }
        }

        private void FixedUpdate()
        {
            if (Game.Paused) return;
            // Movement is read again here so physics uses current input; normalizing gives full
            // speed for any nonzero stick deflection, and zero input stays zero.
            CalculateMoveVector();
            if (!Client.CreatureLogic.IsAlive)
            {
                // A dead player gets a zero target velocity, so the mover brings them to a stop.
                movementInput = Vector2.zero;
            }
            mover.TargetVelocity = movementInput * creatureObject.MoveSpeed;
        }


        public void Awake()
        {
            // Other objects that read Client in their own Awake depend on this Awake having run
            // first.
            Client = this;
            plyInv = GetComponent<PlayerInventoryScript>();
            creatureObject = GetComponent<CreatureObject>();
            animController = GetComponentInChildren<SpriteAnimationController>();
            // Each death adds one to the session's total death count.
            creatureObject.OnDeath += () => Game.SessionData.TotalDeaths++;
            // The arrow stays hidden until ShowEscapePodDirection supplies a pod.
            escapeDirectionArrow.gameObject.SetActive(false);

            itemEquipper = GetComponent<ItemEquipper>();

            rb = GetComponent<Rigidbody2D>();
            mover = GetComponent<CharacterMover>();

            playerActions = BelowTheStoneMainLogic.PlayerActions;
            playerActions.Enable();

            interactionCandidates = new List<Interactor>();

            // Once a second the tile under the player decides the biome; the first reading only
            // sets it, and later changes fire OnBiomeChanged.
            biomeCheckTimer = new Timer(timePeriod: 1.0f, loop: true, callback: () => 
            {
                if (LevelManager.CurrentLevel != null)
                {
                    BlockPosition blockPosition = new BlockPosition(transform.position);
                    var tileData = LevelManager.CurrentLevel.GetTile(blockPosition);
                    if (CurrentBiome == null)
                    {
                        CurrentBiome = tileData.Biome;
                    }
                    else if (CurrentBiome != tileData.Biome)
                    {
                        CurrentBiome = tileData.Biome;
                        OnBiomeChanged?.Invoke();
                    }
                }
            });
            biomeCheckTimer.StartTimer();
        }
        private void Start()
        {
            // The screen starts fully faded so FadeInPlayer can reveal the scene over one second.
            BelowTheStoneMainLogic.SetScreenFadeOut(1.0f);
            StartCoroutine(FadeInPlayer());
        }

        private void OnEnable()
        {
            // The subscription follows the enabled state, so a disabled player ignores scheme
            // changes.
            InputUser.onChange += OnInputUserChange;
        }
        private void OnDisable()
        {
            InputUser.onChange -= OnInputUserChange;
        }

        #region GameEvents
        public void ShowEscapePodDirection(EscapePod escapePod)
        {
            this.escapePod = escapePod;
        }


        public void ReturnToKingdom()
        {
            // Time scale is restored first so the next state does not inherit a pause or slow
            // motion.
            Time.timeScale = 1.0f;
            // Leaving without having survived the cave costs the whole inventory and resets
            // equipment to the respawn loadout.
            if (Game.SessionData.survivedCave == false)
            {
                PlayerInventory.Clear();
                Client.OnRespawn();
            }
            
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
        }

        public void OnRespawn()
        {
            Game.SessionData.SetPlayerEquipment(Game.GameDefines.respawnEquipment);
        }

        IEnumerator FadeInPlayer()
        {
            InlineTimer timer = new InlineTimer(1.0f, false, false);
            timer.Start();
            while (timer.Running)
            {
                timer.Update();
                // Fade runs from 1 down to 0 with the timer's normalized time, and the assignment
                // after the loop makes it end at exactly 0.
                BelowTheStoneMainLogic.SetScreenFadeOut(1.0f - timer.NormalizedTime);
                yield return null;
            }
            BelowTheStoneMainLogic.SetScreenFadeOut(0.0f);
        }

        #endregion
        public void OnHurt()
        {
            MasterUI.ShowHurtOverlay();
        }

        #region UserInputHandlers
        public Vector2 MovementInput()
        {
            return movementInput;
        }
        
        private void CalculateMoveVector()
        {
            // An open kingdom UI or a shown dialog freezes movement input.
            if (KingdomUIManager.UiOpen || MasterUI.DialogShown)
            {
                movementInput = Vector2.zero;
                return;
            }
            movementInput = playerActions.Move.ReadValue<Vector2>().normalized;
        }

        public bool IsInteracting()
        {
            // True only in the frame the interact action fires.
            return playerActions.Interact.triggered;
        }

        private void OnInputUserChange(InputUser inputUser, InputUserChange inputUserChange,
    InputDevice inputDevice)
        {
            if (inputUserChange == InputUserChange.ControlSchemeChanged)
            {
                // The scheme name is stored as text, and the checks below match it by substring,
                // ignoring case.
                controlScheme = inputUser.controlScheme.ToString();

                Debug.Log("Control Scheme Changed To: " + controlScheme + ".");
            }
        }

        public bool IsKeyboardAndMouse()
        {
            if (controlScheme == null)
                return false;
            return controlScheme.ToLower().Contains("keyboard");
        }

        public bool IsGamepad()
        {
            if (controlScheme == null)
                return false;
            return controlScheme.ToLower().Contains("gamepad");
        }
        #endregion

        public void RegisterInteractionCandiate(Interactor interactor)
        {
            // Duplicates are ignored, and the best choice is recomputed only when the list
            // actually changes.
            if(interactionCandidates.Contains(interactor) == false)
            {
                interactionCandidates.Add(interactor);
                CalculateBestInteractionCandidate();
            }
        }
        public void UnregisterInteractionCandiate(Interactor interactor)
        {
            // The highlight flag is cleared even if the interactor was never registered.
            interactor.bestCandidate = false;
            if(interactionCandidates.Remove(interactor))
            {
                CalculateBestInteractionCandidate();
            }
        }

        /// <summary>
        /// Picks the interactor to highlight. With none the best is null, and with one it is that
        /// one. Otherwise an interactor hit by a ray along the aim within interact range wins, and
        /// failing that the nearest candidate. For example, with candidates at 1.2 and 0.8 and no
        /// ray hit, 1.2 is flagged first, 0.8 then replaces it, and the last loop clears the flag
        /// on 1.2.
        /// </summary>
        private void CalculateBestInteractionCandidate()
        {
            bool chosenCandidate = false;
            if(interactionCandidates.Count == 0)
            {
                bestInteractionCandidate = null;
                chosenCandidate = true;
            }
            if(interactionCandidates.Count == 1)
            {
                bestInteractionCandidate = interactionCandidates[0];
                interactionCandidates[0].bestCandidate = true;
                chosenCandidate = true;
            }
            if(!chosenCandidate)
            {
                // The ray uses the UI layer mask, and the interactor it hits does not have to be
                // in the registered list.
                var hit = Physics2D.Raycast(transform.position, aimDirection, BelowTheStoneMainLogic.interactRange, PhysUtil.UILayerMask);
                if (hit)
                {
                    var interactor = hit.collider.GetComponent<Interactor>();
                    if(interactor != null)
                    {
                        bestInteractionCandidate = interactor;
                        interactor.bestCandidate = true;
                        chosenCandidate = true;
                    }
                }
            }
            List<Interactor> removalCandidates = new List<Interactor>();
            float lowestDistance = float.PositiveInfinity;
            foreach (var candidate in interactionCandidates)
            {
                // Destroyed interactors compare equal to null and are pruned.
                if (candidate == null)
                {
                    removalCandidates.Add(candidate);
                    continue;
                }
                float distance = (candidate.transform.position - transform.position).magnitude;

                // Out-of-range candidates are collected here and removed after the loop, because
                // the list cannot change while it is being iterated.
                if (distance > BelowTheStoneMainLogic.interactRange)
                {
                    removalCandidates.Add(candidate);
                }
                if (!chosenCandidate && distance < lowestDistance)
                {
                    bestInteractionCandidate = candidate;
                    candidate.bestCandidate = true;
                    lowestDistance = distance;
                }
            }
            foreach (var candidate in removalCandidates)
            {
                interactionCandidates.Remove(candidate);
            }
            // Among the candidates still registered, only the best one keeps its flag.
            foreach (var candidate in interactionCandidates)
            {
                if (candidate != bestInteractionCandidate)
                    candidate.bestCandidate = false;
            }
        }
    }
}
