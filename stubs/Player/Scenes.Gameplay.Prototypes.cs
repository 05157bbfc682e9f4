// The player's prototype module prefabs (music, oscilloscope, rhythm machine, IC path, tic-tac-toe, test keypad, gas vent, tutorial button): each with the parts its code reads.
using Assets.Prototype.GasVent;
using Assets.Scripts.Missions;
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Prototype modules

        /// <summary>The music module: play (button 0) and stop (button 1), and its tone generator.</summary>
        public static BombComponent BuildMusicPrototype()
        {
            return Engine.BuildAsset(() =>
            {
                MusicComponent module = MakeModule<MusicComponent>("MusicComponent", ComponentTypeEnum.Empty);
                module.buttons = new KeypadButton[2];
                module.buttons[0] = MakePartKeypadButton("Play", module.gameObject, 0);
                module.buttons[1] = MakePartKeypadButton("Stop", module.gameObject, 1);
                module.toneGenerator = Make<ToneGenerator>("ToneGenerator", module.gameObject);
                SetModuleSelectableGrid(module, 2, module.buttons);
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>The test keypad: four buttons that show symbols.</summary>
        public static BombComponent BuildTestKeypadPrototype()
        {
            return Engine.BuildAsset(() =>
            {
                TestKeypad module = MakeModule<TestKeypad>("TestKeypad", ComponentTypeEnum.Empty);
                module.buttons = new KeypadButton[4];
                for (int i = 0; i < module.buttons.Length; i++)
                {
                    module.buttons[i] = MakePartKeypadButton("Button" + i, module.gameObject, i);
                }
                SetModuleSelectableGrid(module, 2, module.buttons);
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>The gas vent prototype: two read buttons, two vent buttons and the readout.</summary>
        public static BombComponent BuildGasVentPrototype()
        {
            return Engine.BuildAsset(() =>
            {
                GasVentComponent module = MakeModule<GasVentComponent>("GasVentComponent", ComponentTypeEnum.Empty);
                module.ReadButtons = new KeypadButton[2];
                module.VentButtons = new KeypadButton[2];
                for (int i = 0; i < 2; i++)
                {
                    module.ReadButtons[i] = MakePartKeypadButton("Read" + i, module.gameObject, i);
                    module.VentButtons[i] = MakePartKeypadButton("Vent" + i, module.gameObject, i + 2);
                }
                module.Readout = Make<SevenSegDisplay>("Readout", module.gameObject);
                module.Readout.Text = MakePartText("Text", module.Readout.gameObject);
                SetModuleSelectableGrid(module, 2, module.ReadButtons[0], module.ReadButtons[1], module.VentButtons[0], module.VentButtons[1]);
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>The tic-tac-toe prototype: nine anchors and the button it puts on each.</summary>
        public static BombComponent BuildTicTacToePrototype()
        {
            return Engine.BuildAsset(() =>
            {
                TicTacToeComponent module = MakeModule<TicTacToeComponent>("TicTacToeComponent", ComponentTypeEnum.Empty);
                module.ButtonAnchors = new GameObject[9];
                for (int i = 0; i < module.ButtonAnchors.Length; i++)
                {
                    module.ButtonAnchors[i] = Child("Anchor" + i, module.gameObject);
                    module.ButtonAnchors[i].transform.localPosition = new Vector3(0.02f * (i % 3), 0f, -0.02f * (i / 3));
                }
                module.ButtonPrefab = MakePartKeypadButton("Button", null, 0);
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>The oscilloscope: the wave display, drawn on its renderer's material.</summary>
        public static BombComponent BuildOscilloscopePrototype()
        {
            return Engine.BuildAsset(() =>
            {
                OscilloscopeComponent module = MakeModule<OscilloscopeComponent>("OscilloscopeComponent", ComponentTypeEnum.Empty);
                Oscilloscope display = Make<Oscilloscope>("Display", module.gameObject);
                display.MaxX = 128;
                display.MaxY = 128;
                display.Samples = 128;
                display.ParentComponent = module;
                display.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                module.Display = display;
                SetModuleSelectableGrid(module, 1, display);
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>The IC path: the chip prefab, the row's corner, seven hot lights and seven red wires.</summary>
        public static BombComponent BuildICPathPrototype()
        {
            return Engine.BuildAsset(() =>
            {
                ICPathComponent module = MakeModule<ICPathComponent>("ICPathComponent", ComponentTypeEnum.Empty);
                ICChip chip = Make<ICChip>("ICChip");
                chip.IC2 = Child("IC2", chip.gameObject);
                chip.IC3 = Child("IC3", chip.gameObject);
                chip.Label = Make<TextMesh>("Label", chip.gameObject);
                module.ChipPrefab = chip;
                module.TopLeft = Child("TopLeft", module.gameObject);
                module.ChipHSpacing = 0.01f;
                module.ChipVSpacing = 0.02f;
                module.HotLights = new StatusLight[7];
                module.Wires = new SnippableWire[7];
                for (int i = 0; i < 7; i++)
                {
                    StatusLight light = Make<StatusLight>("HotLight" + i, module.gameObject);
                    light.InactiveLight = Child("Inactive", light.gameObject);
                    light.PassLight = Child("Pass", light.gameObject);
                    light.StrikeLight = Child("Strike", light.gameObject);
                    module.HotLights[i] = light;
                    module.Wires[i] = MakeSnippableWire("Wire" + i, module.gameObject);
                }
                SetModuleSelectableGrid(module, 7, module.Wires);
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>
        /// The rhythm module: the parts machine with its eight parts, the scrolling indicator and
        /// the feedback animators; a one-second cycle with a 0.2 s tick lead-in, a valid window of
        /// a fifth of a cycle.
        /// </summary>
        public static BombComponent BuildRhythmPrototype()
        {
            return Engine.BuildAsset(() =>
            {
                Assets.Scripts.Components.RhythmHeavenComponent module = MakeModule<Assets.Scripts.Components.RhythmHeavenComponent>("RhythmHeavenComponent", ComponentTypeEnum.Empty);
                module.TimePerCycle = 1.0;
                module.TickLeadInTime = 0.2;
                module.QuarterTickLeadInTime = 0.1;
                module.HitLeadInTime = 0.1;
                module.FillerLeadInTime = 0.05;
                module.ValidRegion = 0.2;
                module.Indicator = Make<ScrollingIndicator>("Indicator", module.gameObject);
                module.Indicator.IndicatorMarker = Child("Marker", module.Indicator.gameObject).transform;
                module.Indicator.FreezeTime = 0.2f;
                module.Indicator.CatchUpDuration = 0.2f;
                module.Indicator.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                module.ActionFeedback = Make<Animator>("ActionFeedback", module.gameObject);
                module.ActionFeedbackGlow = Make<VertexColor>("ActionFeedbackGlow", module.gameObject);
                module.ActionFeedbackGlow.gameObject.AddComponent<MeshFilter>();
                module.ActionFeedbackGlow.gameObject.AddComponent<MeshRenderer>();
                module.LightGlowAnimator = Make<Animator>("LightGlow", module.gameObject);

                SubComponentMachine machine = Make<SubComponentMachine>("SubComponents", module.gameObject);
                machine.RemovableRigidbodyPrefab = Make<Rigidbody>("RemovableRigidbody");
                machine.StartPosition = Child("StartPosition", machine.gameObject).transform;
                machine.StartPosition.localPosition = new Vector3(0f, -0.05f, 0f);
                machine.RestPosition = Child("RestPosition", machine.gameObject).transform;
                machine.OutPosition = Child("OutPosition", machine.gameObject).transform;
                machine.OutPosition.localPosition = new Vector3(0f, -0.05f, 0f);
                machine.MovementParent = Child("MovementParent", machine.gameObject).transform;
                machine.RemoveDirection = Child("RemoveDirection", machine.gameObject).transform;
                machine.RemoveForce = 1f;
                machine.SelectableParent = module.GetComponent<Selectable>();
                machine.NoSubComponent = Make<RhythmSubComponent>("None", machine.MovementParent.gameObject);
                machine.StartButton = MakeRhythmPart<RhythmSubComponent>("StartButton", machine.MovementParent.gameObject);
                machine.WarmUpButton1 = MakeRhythmPart<RhythmSubComponent>("WarmUpButton1", machine.MovementParent.gameObject);
                machine.WarmUpButton2 = MakeRhythmPart<RhythmSubComponent>("WarmUpButton2", machine.MovementParent.gameObject);
                SnippableWire wire = MakeSnippableWire("Wire", machine.MovementParent.gameObject);
                wire.gameObject.AddComponent<Selectable>().Highlight = wire.WireBlack.GetComponent<Highlightable>();
                machine.Wire = wire.gameObject.AddComponent<WireRhythmSubComponent>();
                machine.Fuse = MakeRhythmPart<RhythmSubComponent>("Fuse", machine.MovementParent.gameObject);
                machine.Fuse.Removable = true;
                SwitchRhythmSubComponent toggle = MakeRhythmPart<SwitchRhythmSubComponent>("Switch", machine.MovementParent.gameObject);
                toggle.Switch = Child("Lever", toggle.gameObject).transform;
                toggle.OnRotation = new Vector3(30f, 0f, 0f);
                toggle.OffRotation = new Vector3(-30f, 0f, 0f);
                machine.Switch = toggle;
                machine.Knob = MakeRhythmPart<RhythmSubComponent>("Knob", machine.MovementParent.gameObject);
                module.SubComponents = machine;
                return module.gameObject;
            }).GetComponent<BombComponent>();
        }

        /// <summary>A part the machine shows: the interactive object the player presses, and its selectable.</summary>
        private static T MakeRhythmPart<T>(string name, GameObject parent) where T : RhythmSubComponent
        {
            T part = Make<T>(name, parent);
            part.gameObject.AddComponent<InteractiveObject>();
            AddPartSelectable(part.gameObject);
            return part;
        }

        /// <summary>
        /// The tutorial big button: the module's selectable over the pressable button (with its
        /// colour tops and label), the off LED and the lid animator.
        /// </summary>
        public static TutorialButtonComponent BuildTutorialButtonPrototype()
        {
            return Engine.BuildAsset(() =>
            {
                TutorialButtonComponent module = Make<TutorialButtonComponent>("TutorialButtonComponent");
                Selectable moduleSelectable = AddPartSelectable(module.gameObject);
                PressableButton button = MakePartPressableButton(module.gameObject);
                Selectable buttonSelectable = AddPartSelectable(button.gameObject);
                buttonSelectable.Parent = moduleSelectable;
                moduleSelectable.ChildRowLength = 1;
                moduleSelectable.Children = new Selectable[] { buttonSelectable };
                moduleSelectable.Init();
                module.button = button;
                module.LED_Off = Child("LEDOff", module.gameObject);
                module.LidAnimator = Make<Animator>("Lid", module.gameObject);
                return module.gameObject;
            }).GetComponent<TutorialButtonComponent>();
        }

        /// <summary>A snippable wire: each colour a group of the whole and the snipped model (setting the colour destroys the other groups).</summary>
        private static SnippableWire MakeSnippableWire(string name, GameObject parent)
        {
            SnippableWire wire = Make<SnippableWire>(name, parent);
            GameObject black = Child("Black", wire.gameObject);
            GameObject blue = Child("Blue", wire.gameObject);
            GameObject red = Child("Red", wire.gameObject);
            GameObject white = Child("White", wire.gameObject);
            GameObject yellow = Child("Yellow", wire.gameObject);
            wire.WireBlack = MakeWireModel("Whole", black);
            wire.WireBlue = MakeWireModel("Whole", blue);
            wire.WireRed = MakeWireModel("Whole", red);
            wire.WireWhite = MakeWireModel("Whole", white);
            wire.WireYellow = MakeWireModel("Whole", yellow);
            wire.WireSnippedBlack = MakeWireModel("Snipped", black);
            wire.WireSnippedBlue = MakeWireModel("Snipped", blue);
            wire.WireSnippedRed = MakeWireModel("Snipped", red);
            wire.WireSnippedWhite = MakeWireModel("Snipped", white);
            wire.WireSnippedYellow = MakeWireModel("Snipped", yellow);
            return wire;
        }

        #endregion
    }
}
