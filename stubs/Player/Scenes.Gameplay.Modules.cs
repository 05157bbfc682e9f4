// The player's module prefabs for the bomb generator: each module with the parts its component and its solver read.
using System.Collections.Generic;
using Assets.Scripts.Components.VennWire;
using Assets.Scripts.Missions;
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Modules

        private static List<BombComponent> BuildModules()
        {
            return new List<BombComponent>
            {
                BuildWires(),
                BuildPassword(),
                BuildSimon(),
                BuildWhosOnFirst(),
                BuildMemory(),
                BuildMorse(),
                BuildKeypad(),
                BuildMaze(),
                BuildBigButton(),
                BuildVenn(),
                BuildWireSequence(),
                BuildNeedyVent(),
                BuildNeedyDischarge(),
                BuildNeedyKnob(),
            };
        }

        /// <summary>A solvable module of type T with its status light.</summary>
        private static T MakeModule<T>(string name, ComponentTypeEnum type) where T : BombComponent
        {
            T module = Make<T>(name);
            module.ComponentType = type;
            AddPartSelectable(module.gameObject);
            AddModuleStatusLight(module);
            return module;
        }

        /// <summary>A wire model that the selectable highlights.</summary>
        private static GameObject MakeWireModel(string name, GameObject parent)
        {
            return Make<Highlightable>(name, parent).gameObject;
        }

        private static BombComponent BuildWires()
        {
            WireSetComponent module = MakeModule<WireSetComponent>("WireSetComponent", ComponentTypeEnum.Wires);
            // Each colour is a group holding the whole and the snipped model; setting the colour destroys the other groups.
            module.wires = new List<SnippableWire>();
            for (int i = 0; i < 6; i++)
            {
                SnippableWire wire = MakeSnippableWire("Wire" + i, module.gameObject);
                module.wires.Add(wire);
            }
            SetModuleSelectableGrid(module, 1, module.wires.ToArray());
            return module;
        }

        private static BombComponent BuildPassword()
        {
            PasswordComponent module = MakeModule<PasswordComponent>("PasswordComponent", ComponentTypeEnum.Password);
            module.Spinners = new List<CharSpinner>();
            Component[] parts = new Component[15];
            for (int i = 0; i < 5; i++)
            {
                CharSpinner spinner = Make<CharSpinner>("Spinner" + i, module.gameObject);
                spinner.Display = MakePartText("Display", spinner.gameObject);
                spinner.Display.gameObject.AddComponent<MeshRenderer>();
                spinner.UpButton = MakePartKeypadButton("Up", spinner.gameObject, 0);
                spinner.DownButton = MakePartKeypadButton("Down", spinner.gameObject, 1);
                module.Spinners.Add(spinner);
                parts[i] = spinner.UpButton;
                parts[5 + i] = spinner.DownButton;
            }
            module.SubmitButton = MakePartKeypadButton("Submit", module.gameObject, 0);
            parts[12] = module.SubmitButton;
            module.DisplayOn = Child("DisplayOn", module.gameObject);
            module.DisplayOff = Child("DisplayOff", module.gameObject);
            module.DisplayGlow = Child("DisplayGlow", module.gameObject);
            SetModuleSelectableGrid(module, 5, parts);
            return module;
        }

        private static BombComponent BuildSimon()
        {
            SimonComponent module = MakeModule<SimonComponent>("SimonComponent", ComponentTypeEnum.Simon);
            module.toneGenerator = Make<ToneGenerator>("ToneGenerator", module.gameObject);
            module.buttons = new SimonButton[4];
            for (int i = 0; i < 4; i++)
            {
                SimonButton button = Make<SimonButton>("Button" + i, module.gameObject);
                button.gameObject.AddComponent<Animator>();
                module.buttons[i] = button;
            }
            SetModuleSelectableGrid(module, 2, module.buttons);
            return module;
        }

        private static BombComponent BuildWhosOnFirst()
        {
            WhosOnFirstComponent module = MakeModule<WhosOnFirstComponent>("WhosOnFirstComponent", ComponentTypeEnum.WhosOnFirst);
            module.ButtonParent = Child("Buttons", module.gameObject).transform;
            module.Buttons = new KeypadButton[6];
            for (int i = 0; i < 6; i++)
            {
                module.Buttons[i] = MakePartKeypadButton("Button" + i, module.ButtonParent.gameObject, i);
                Localized(module.Buttons[i].Text);
            }
            module.DisplayText = Localized(MakePartText("Display", module.gameObject));
            module.StageIndicator = Make<StageIndicatorBar>("StageIndicator", module.gameObject);
            module.StageIndicator.NumStages = 3;
            SetModuleSelectableGrid(module, 2, module.Buttons);
            return module;
        }

        private static BombComponent BuildMemory()
        {
            MemoryComponent module = MakeModule<MemoryComponent>("MemoryComponent", ComponentTypeEnum.Memory);
            module.Buttons = new KeypadButton[4];
            for (int i = 0; i < 4; i++)
            {
                module.Buttons[i] = MakePartKeypadButton("Button" + i, module.gameObject, i);
            }
            module.DisplayText = MakePartText("Display", module.gameObject);
            SetModuleSelectableGrid(module, 4, module.Buttons);
            return module;
        }

        private static BombComponent BuildMorse()
        {
            MorseCodeComponent module = MakeModule<MorseCodeComponent>("MorseCodeComponent", ComponentTypeEnum.Morse);
            module.DownButton = MakePartKeypadButton("Down", module.gameObject, 0);
            module.UpButton = MakePartKeypadButton("Up", module.gameObject, 0);
            module.TransmitButton = MakePartKeypadButton("Transmit", module.gameObject, 0);
            module.LampOn = Child("LampOn", module.gameObject);
            module.LampOff = Child("LampOff", module.gameObject);
            module.FrequencyText = MakePartText("Frequency", module.gameObject);
            SetModuleSelectableGrid(module, 2, module.DownButton, module.UpButton, module.TransmitButton);
            return module;
        }

        private static BombComponent BuildKeypad()
        {
            KeypadComponent module = MakeModule<KeypadComponent>("KeypadComponent", ComponentTypeEnum.Keypad);
            module.buttons = new KeypadButton[4];
            for (int i = 0; i < 4; i++)
            {
                module.buttons[i] = MakePartKeypadButton("Button" + i, module.gameObject, i);
            }
            SetModuleSelectableGrid(module, 2, module.buttons);
            return module;
        }

        private static BombComponent BuildMaze()
        {
            MazeComponent module = MakeModule<MazeComponent>("MazeComponent", ComponentTypeEnum.Maze);
            module.ButtonUp = MakePartKeypadButton("Up", module.gameObject, 0);
            module.ButtonLeft = MakePartKeypadButton("Left", module.gameObject, 0);
            module.ButtonRight = MakePartKeypadButton("Right", module.gameObject, 0);
            module.ButtonDown = MakePartKeypadButton("Down", module.gameObject, 0);
            module.CurrentMarker = Child("Current", module.gameObject).transform;
            module.GoalMarker = Child("Goal", module.gameObject).transform;
            module.IdentifierMarkers = new[] { Child("Identifier0", module.gameObject).transform, Child("Identifier1", module.gameObject).transform };
            SetModuleSelectableGrid(module, 3, null, module.ButtonUp, null, module.ButtonLeft, null, module.ButtonRight, null, module.ButtonDown, null);
            return module;
        }

        private static BombComponent BuildBigButton()
        {
            ButtonComponent module = MakeModule<ButtonComponent>("ButtonComponent", ComponentTypeEnum.BigButton);
            PressableButton button = MakePartPressableButton(module.gameObject);
            module.Button = button;
            module.LED_Off = Child("LEDOff", module.gameObject);
            module.StripLights = new GameObject[4];
            for (int i = 0; i < module.StripLights.Length; i++)
            {
                module.StripLights[i] = Child("Strip" + i, module.gameObject);
            }
            SetModuleSelectableGrid(module, 1, button);
            return module;
        }

        private static BombComponent BuildVenn()
        {
            VennWireComponent module = MakeModule<VennWireComponent>("VennWireComponent", ComponentTypeEnum.Venn);
            module.Wires = new VennSnippableWire[6];
            for (int i = 0; i < 6; i++)
            {
                VennSnippableWire wire = Make<VennSnippableWire>("Wire" + i, module.gameObject);
                wire.WireRed = MakeWireModel("Red", wire.gameObject);
                wire.WireBlue = MakeWireModel("Blue", wire.gameObject);
                wire.WireWhite = MakeWireModel("White", wire.gameObject);
                wire.WireRedBlue = MakeWireModel("RedBlue", wire.gameObject);
                wire.WireRedWhite = MakeWireModel("RedWhite", wire.gameObject);
                wire.WireBlueWhite = MakeWireModel("BlueWhite", wire.gameObject);
                wire.WireSnippedRed = MakeWireModel("RedSnipped", wire.gameObject);
                wire.WireSnippedBlue = MakeWireModel("BlueSnipped", wire.gameObject);
                wire.WireSnippedWhite = MakeWireModel("WhiteSnipped", wire.gameObject);
                wire.WireSnippedRedBlue = MakeWireModel("RedBlueSnipped", wire.gameObject);
                wire.WireSnippedRedWhite = MakeWireModel("RedWhiteSnipped", wire.gameObject);
                wire.WireSnippedBlueWhite = MakeWireModel("BlueWhiteSnipped", wire.gameObject);
                wire.LEDOn = Child("LEDOn", wire.gameObject);
                wire.LEDOff = Child("LEDOff", wire.gameObject);
                wire.LEDGlow = Child("LEDGlow", wire.gameObject);
                wire.SymbolText = Child("Symbol", wire.gameObject);
                module.Wires[i] = wire;
            }
            SetModuleSelectableGrid(module, 6, module.Wires);
            return module;
        }

        private static BombComponent BuildWireSequence()
        {
            WireSequenceComponent module = MakeModule<WireSequenceComponent>("WireSequenceComponent", ComponentTypeEnum.WireSequence);
            module.DeathBarParent = Make<DeathBarParent>("DeathBar", module.gameObject);
            module.StageIndicator = Make<StageIndicatorBar>("StageIndicator", module.gameObject);
            module.UpButton = Make<InteractiveObject>("Up", module.gameObject).gameObject.AddComponent<Selectable>();
            module.DownButton = Make<InteractiveObject>("Down", module.gameObject).gameObject.AddComponent<Selectable>();
            module.PagePrefab = BuildWireSequencePage();
            module.PageAnchor = Child("PageAnchor", module.gameObject);
            SetModuleSelectableGrid(module, 1, module.UpButton, module.DownButton);
            return module;
        }

        /// <summary>A page: three numbered rows, each with a wire to each of three targets (all hidden until used).</summary>
        private static WireSequencePage BuildWireSequencePage()
        {
            WireSequencePage page = Make<WireSequencePage>("WireSequencePage");
            page.OneText = MakePartText("One", page.gameObject);
            page.TwoText = MakePartText("Two", page.gameObject);
            page.ThreeText = MakePartText("Three", page.gameObject);
            page.Wires = new List<WireSequenceWire>();
            for (int i = 0; i < 9; i++)
            {
                WireSequenceWire wire = Make<WireSequenceWire>("Wire" + i, page.gameObject);
                wire.gameObject.AddComponent<Selectable>();
                wire.WireWhole = MakeWireModel("Whole", wire.gameObject);
                wire.WireSnipped = MakeWireModel("Snipped", wire.gameObject);
                wire.gameObject.SetActive(false);
                page.Wires.Add(wire);
            }
            return page;
        }

        /// <summary>A part drawn with its own material.</summary>
        private static GameObject MakeRenderedPart(string name, GameObject parent)
        {
            MeshRenderer renderer = Make<MeshRenderer>(name, parent);
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            return renderer.gameObject;
        }

        #endregion

        #region Needy modules

        private static T MakeNeedy<T>(string name, ComponentTypeEnum type) where T : NeedyComponent
        {
            T module = Make<T>(name);
            module.ComponentType = type;
            AddPartSelectable(module.gameObject);
            return module;
        }

        private static BombComponent BuildNeedyVent()
        {
            NeedyVentComponent module = MakeNeedy<NeedyVentComponent>("NeedyVentComponent", ComponentTypeEnum.NeedyVentGas);
            module.VentText = Child("VentText", module.gameObject);
            module.DetonateText = Child("DetonateText", module.gameObject);
            module.VentingCompleteText = Child("VentingCompleteText", module.gameObject);
            module.PreventsText = Child("PreventsText", module.gameObject);
            module.InputText = MakePartText("Input", module.gameObject);
            module.YesButton = MakePartKeypadButton("Yes", module.gameObject, 0);
            module.NoButton = MakePartKeypadButton("No", module.gameObject, 1);
            SetModuleSelectableGrid(module, 2, module.YesButton, module.NoButton);
            return module;
        }

        private static BombComponent BuildNeedyDischarge()
        {
            NeedyDischargeComponent module = MakeNeedy<NeedyDischargeComponent>("NeedyDischargeComponent", ComponentTypeEnum.NeedyCapacitor);
            module.DeathBarParent = Make<DeathBarParent>("DeathBar", module.gameObject);
            module.DischargeButton = Make<SpringedSwitch>("Lever", module.gameObject);
            module.DischargeLight = Make<LightBulb>("Light", module.gameObject);
            module.DischargeSpeed = 320f;
            module.DischargeLight.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            module.DischargeLight.Glow = Make<VertexColor>("Glow", module.DischargeLight.gameObject);
            module.DischargeLight.Glow.gameObject.AddComponent<MeshFilter>();
            module.DischargeLight.Glow.gameObject.AddComponent<MeshRenderer>();
            module.Capacitor = Make<Capacitor>("Capacitor", module.gameObject);
            module.Capacitor.IntactCapacitor = Child("Intact", module.Capacitor.gameObject);
            module.Capacitor.ExplodedCapacitor = Child("Exploded", module.Capacitor.gameObject);
            module.ToneGenerator = Make<ToneGenerator>("ToneGenerator", module.gameObject);
            SetModuleSelectableGrid(module, 1, module.DischargeButton);
            return module;
        }

        private static BombComponent BuildNeedyKnob()
        {
            NeedyKnobComponent module = MakeNeedy<NeedyKnobComponent>("NeedyKnobComponent", ComponentTypeEnum.NeedyKnob);
            module.RotationBacking = Make<Rotater>("Backing", module.gameObject);
            PointingKnob knob = Make<PointingKnob>("Knob", module.gameObject);
            knob.InteractionCenterPoint = Child("Center", knob.gameObject).transform;
            knob.Interaction0AnglePoint = Child("Angle0", knob.gameObject).transform;
            knob.InteractionOrthogonalPlanePoint = Child("Plane", knob.gameObject).transform;
            knob.HUD = Make<FourWayDirectionHUD>("HUD", knob.gameObject);
            knob.HUD.Background = MakeRenderedPart("Background", knob.HUD.gameObject);
            knob.HUD.UpIndicator = MakeRenderedPart("Up", knob.HUD.gameObject);
            knob.HUD.DownIndicator = MakeRenderedPart("Down", knob.HUD.gameObject);
            knob.HUD.LeftIndicator = MakeRenderedPart("Left", knob.HUD.gameObject);
            knob.HUD.RightIndicator = MakeRenderedPart("Right", knob.HUD.gameObject);
            module.PointingKnob = knob;
            module.LEDs = new NeedyKnobLED[12];
            for (int i = 0; i < module.LEDs.Length; i++)
            {
                NeedyKnobLED led = Make<NeedyKnobLED>("LED" + i, module.gameObject);
                led.InactiveLED = led.gameObject.AddComponent<MeshRenderer>();
                led.PassLED = Child("Pass", led.gameObject);
                module.LEDs[i] = led;
            }
            SetModuleSelectableGrid(module, 1, knob);
            return module;
        }

        #endregion
    }
}
