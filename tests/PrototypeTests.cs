// The prototype modules on a bomb: music, oscilloscope, the rhythm parts machine, IC path, gas vent, test keypad, tic-tac-toe; the tutorial big button.
using System.Linq;
using System.Reflection;
using Assets.Prototype.GasVent;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Stats;
using EngineStandIn;
using Player;
using Xunit;

namespace Tests
{
    public class PrototypeTests
    {
        /// <summary>
        /// Reads a private instance field by reflection so tests can check hidden answers such as
        /// the correct note, start pattern and chip rows. GetField returns null for a wrong name, a
        /// static field or a private field declared on a base class, and then the GetValue call
        /// throws; the cast throws if the stored value is not a T.
        /// </summary>
        private static T Private<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void TheMusicModulePassesWhenStoppedOnTheRightNote()
        {
            MusicComponent music = GameHarness.StartPrototypeRound<MusicComponent>(31, Scenes.BuildMusicPrototype);
            Assert.True(music.IsActive);
            int correct = Private<int>(music, "correctNote");

            // The first button starts the tones cycling. The engine then runs until the tone
            // generator's tune index equals the hidden correct note, within the limit of 600, and
            // the second button stops play on that note.
            GameHarness.PressPart(music.buttons[0]);
            Assert.True(Engine.RunUntil(() => music.toneGenerator.GetTuneIndex() == correct, 600));
            GameHarness.PressPart(music.buttons[1]);

            Assert.True(music.IsSolved);
            Assert.True(music.Bomb.IsSolved());
            Assert.Equal(0, music.Bomb.NumStrikes);
            // Stopping on the right note also leaves the tone generator silent.
            Assert.False(music.toneGenerator.IsPlaying());
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheMusicModuleStrikesOnAWrongNoteButNotWhenSilent()
        {
            MusicComponent music = GameHarness.StartPrototypeRound<MusicComponent>(32, Scenes.BuildMusicPrototype);
            int correct = Private<int>(music, "correctNote");

            // Pressing the stop button before any tone has started must not strike.
            GameHarness.PressPart(music.buttons[1]);
            Assert.Equal(0, music.Bomb.NumStrikes);

            GameHarness.PressPart(music.buttons[0]);
            // Picks an index that is not the answer: 1 when the correct note is 0, otherwise 0. A
            // correct note of 3 gives 0, and a correct note of 0 gives 1.
            int wrong = correct == 0 ? 1 : 0;
            Assert.True(Engine.RunUntil(() => music.toneGenerator.GetTuneIndex() == wrong, 600));
            GameHarness.PressPart(music.buttons[1]);

            Assert.False(music.IsSolved);
            Assert.Equal(1, music.Bomb.NumStrikes);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void EveryMusicTuneHasItsRightNoteWithinTheTune()
        {
            // Reads the static tune table and answer table by reflection, since neither is public.
            float[][] tunes = (float[][])typeof(MusicComponent).GetField("tunes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            int[] correct = (int[])typeof(MusicComponent).GetField("correctIndex", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

            // The loop is bounded by the tune count, so correctIndex needs at least that many
            // entries. Each answer must index into its own tune; a tune of 5 notes allows 0 to 4.
            for (int i = 0; i < tunes.Length; i++)
            {
                Assert.InRange(correct[i], 0, tunes[i].Length - 1);
            }
        }

        [Fact]
        public void TheGasVentReadoutCountsToTheHeldButtonsTargetAndBackToZero()
        {
            GasVentComponent vent = GameHarness.StartPrototypeRound<GasVentComponent>(33, Scenes.BuildGasVentPrototype);
            // Before any press the readout shows zero with two digits.
            Assert.Equal("00", vent.Readout.Text.text);

            // Holding the second read button makes the value count up to 20. It is checked again
            // half a game second later to prove it stays at 20, and the text matches the value.
            GameHarness.PressPart(vent.ReadButtons[1]);
            Assert.True(Engine.RunUntil(() => vent.Readout.DisplayValue == 20, 300));
            GameHarness.RunGameSeconds(0.5f);
            Assert.Equal(20, vent.Readout.DisplayValue);
            Assert.Equal("20", vent.Readout.Text.text);

            // Releasing the held button makes the value count back down to zero.
            GameHarness.ReleasePart(vent.ReadButtons[1]);
            Assert.True(Engine.RunUntil(() => vent.Readout.DisplayValue == 0, 300));

            // The second vent button is index 3: its target is 40.
            GameHarness.PressPart(vent.VentButtons[1]);
            // Reading and venting only move the display, so neither solves the module nor strikes.
            Assert.True(Engine.RunUntil(() => vent.Readout.DisplayValue == 40, 300));

            Assert.False(vent.IsSolved);
            Assert.Equal(0, vent.Bomb.NumStrikes);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheGasVentButtonsLockOnceTheBombHasDetonated()
        {
            // This round gets an extra 2f argument, and the test waits until the bomb has
            // detonated before touching any button.
            GasVentComponent vent = GameHarness.StartPrototypeRound<GasVentComponent>(43, Scenes.BuildGasVentPrototype, 2f);
            Assert.True(Engine.RunUntil(() => vent.Bomb.HasDetonated, 600));

            // After detonation a read button press leaves the readout at zero, even after half a
            // second of game time.
            GameHarness.PressPart(vent.ReadButtons[0]);
            GameHarness.RunGameSeconds(0.5f);

            Assert.Equal(0, vent.Readout.DisplayValue);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheTestKeypadShowsTheNextSymbolsOnEachPressWithoutAnAnswer()
        {
            TestKeypad keypad = GameHarness.StartPrototypeRound<TestKeypad>(34, Scenes.BuildTestKeypadPrototype);
            // At the start the four buttons show the first four pool symbols in order.
            Assert.Equal(SymbolPool.Symbols.Take(4), keypad.buttons.Select(b => b.Text.text));

            // One press and release on any button moves every button on to the next four symbols.
            // With no answer there is nothing to solve and nothing to strike.
            GameHarness.PressPart(keypad.buttons[2]);
            GameHarness.ReleasePart(keypad.buttons[2]);

            Assert.Equal(SymbolPool.Symbols.Skip(4).Take(4), keypad.buttons.Select(b => b.Text.text));
            Assert.False(keypad.IsSolved);
            Assert.Equal(0, keypad.Bomb.NumStrikes);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheTestKeypadBlanksTheRestWhenThePoolRunsOutThenStartsAgain()
        {
            TestKeypad keypad = GameHarness.StartPrototypeRound<TestKeypad>(35, Scenes.BuildTestKeypadPrototype);
            // Ceiling division gives the number of four-symbol pages; 10 symbols give (10 + 3) / 4
            // = 3 pages. The loop presses pages - 1 times to reach the last page.
            int pages = (SymbolPool.Symbols.Count + 3) / 4;
            for (int i = 1; i < pages; i++)
            {
                GameHarness.PressPart(keypad.buttons[0]);
                GameHarness.ReleasePart(keypad.buttons[0]);
            }
            // Symbols left for the last page: with 10 symbols, 10 - 2 * 4 = 2. The first two
            // buttons show the last two symbols and the other two are blank. When the count is a
            // multiple of four, left is 4 and no button is blank.
            int left = SymbolPool.Symbols.Count - (pages - 1) * 4;
            Assert.Equal(SymbolPool.Symbols.Skip((pages - 1) * 4), keypad.buttons.Take(left).Select(b => b.Text.text));
            Assert.All(keypad.buttons.Skip(left), b => Assert.Equal(string.Empty, b.Text.text));

            // A press with no release is enough to wrap back to the first page.
            GameHarness.PressPart(keypad.buttons[0]);
            Assert.Equal(SymbolPool.Symbols.Take(4), keypad.buttons.Select(b => b.Text.text));
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheTicTacToeModulePutsANumberedButtonOnEachAnchor()
        {
            TicTacToeComponent board = GameHarness.StartPrototypeRound<TicTacToeComponent>(36, Scenes.BuildTicTacToePrototype);

            // Only direct children of the board are counted, so buttons nested deeper are left
            // out. Nine are expected, one per anchor.
            KeypadButton[] buttons = board.GetComponentsInChildren<KeypadButton>().Where(b => b.transform.parent == board.transform).ToArray();
            Assert.Equal(9, buttons.Length);
            for (int i = 0; i < 9; i++)
            {
                // Buttons are matched to anchors by the names "Button 1" to "Button 9", not by
                // child order. Anchor 0 takes "Button 1", and each button must sit exactly at its
                // anchor's world position.
                KeypadButton button = buttons.Single(b => b.name == "Button " + (i + 1));
                Assert.Equal(board.ButtonAnchors[i].transform.position, button.transform.position);
            }
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheOscilloscopeStrikesOffTheTargetPhaseOnEitherSideAndIsSolvedAtIt()
        {
            OscilloscopeComponent scope = GameHarness.StartPrototypeRound<OscilloscopeComponent>(37, Scenes.BuildOscilloscopePrototype);
            Selectable display = scope.Display.GetComponent<Selectable>();
            // One engine step runs before the display material's texture is checked.
            Engine.Step();
            Assert.NotNull(scope.Display.GetComponent<UnityEngine.Renderer>().material.mainTexture);

            // Each analog move is followed by interact and interact-ended to submit it. The moves
            // total -4 + 20 - 16 = 0, so the passing phase is the one the round began at, with one
            // strike below it and one above it.
            display.HandleAnalog(-4f, 0f);
            display.HandleInteract();
            display.OnInteractEnded();
            // Reported through the bomb's delegate, the strike is counted once, as HandleStrike counts it.
            Assert.Equal(1, scope.Bomb.NumStrikes);
            // The strike is stored in the current record with the Mod component type and counted
            // once in the strikes stat.
            Assert.Equal(ComponentTypeEnum.Mod, RecordManager.Instance.GetCurrentRecord().Strikes.Single(s => s != null).ComponentType);
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_STRIKES));

            // A phase far above the target strikes too; back at the target it passes.
            display.HandleAnalog(20f, 0f);
            display.HandleInteract();
            display.OnInteractEnded();
            Assert.Equal(2, scope.Bomb.NumStrikes);
            display.HandleAnalog(-16f, 0f);
            display.HandleInteract();
            display.OnInteractEnded();
            Assert.True(scope.IsSolved);
            Assert.True(scope.Bomb.IsSolved());
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheICPathPassesWhenEveryHotWireIsCutAndStrikesOnAColdOne()
        {
            ICPathComponent path = GameHarness.StartPrototypeRound<ICPathComponent>(38, Scenes.BuildICPathPrototype);
            // Invokes the private CheckLayers to get the seven-bit hot pattern. Bit 6 maps to wire
            // 0 and bit 0 to wire 6, so 0b1000001 makes wires 0 and 6 hot.
            int sequence = (int)typeof(ICPathComponent).GetMethod("CheckLayers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(path, null);
            bool[] hot = Enumerable.Range(0, 7).Select(i => ((sequence >> (6 - i)) & 1) == 1).ToArray();
            // At least one wire must be hot, or cutting wires could never solve the module.
            Assert.Contains(true, hot);

            // Takes the first cold wire, if there is one. Cutting it must strike once without
            // solving, and cutting every hot wire afterwards still solves, so the final strike
            // count is 1 only when a cold wire existed.
            int cold = System.Array.IndexOf(hot, false);
            if (cold >= 0)
            {
                GameHarness.PressPart(path.Wires[cold]);
                Assert.Equal(1, path.Bomb.NumStrikes);
                Assert.False(path.IsSolved);
            }
            for (int i = 0; i < 7; i++)
            {
                if (hot[i])
                {
                    GameHarness.PressPart(path.Wires[i]);
                }
            }

            Assert.True(path.IsSolved);
            Assert.Equal(cold >= 0 ? 1 : 0, path.Bomb.NumStrikes);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void EachICPathRowEndsInOneSingleTraceChipAndItsLightsShowTheStartPattern()
        {
            ICPathComponent path = GameHarness.StartPrototypeRound<ICPathComponent>(39, Scenes.BuildICPathPrototype);
            // The private chips field holds one chip list per row.
            System.Collections.Generic.List<System.Collections.Generic.List<ICChip>> rows = Private<System.Collections.Generic.List<System.Collections.Generic.List<ICChip>>>(path, "chips");
            int pattern = Private<int>(path, "startPattern");

            // There must be three rows. Each row has exactly one chip at position 6, and each
            // row's last chip has a single prong.
            Assert.Equal(3, rows.Count);
            Assert.All(rows, row => Assert.Single(row, c => c.Position == 6));
            Assert.All(rows, row => Assert.Equal(1, row.Last().NumProngs));
            // The start pattern always has its lowest bit set. Its bit order matches the wires,
            // bit 6 for light 0, so a light's pass light is on exactly when its bit is 1.
            Assert.Equal(1, pattern & 1);
            for (int i = 0; i < 7; i++)
            {
                Assert.Equal(((pattern >> (6 - i)) & 1) == 1, path.HotLights[i].PassLight.activeSelf);
            }
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheRhythmModulePassesWhenEveryPartButTheLastIsActedOnInTime()
        {
            Assets.Scripts.Components.RhythmHeavenComponent rhythm = GameHarness.StartPrototypeRound<Assets.Scripts.Components.RhythmHeavenComponent>(40, Scenes.BuildRhythmPrototype);
            Assert.True(rhythm.IsActive);
            // A new round always begins with the start button as the current part.
            Assert.Same(rhythm.SubComponents.StartButton, rhythm.SubComponents.CurrentSubComponent);

            // With false, every part but the last is acted on in time, and the assertion requires
            // the run to report success.
            Assert.True(GameHarness.PlayRhythm(rhythm, false));

            Assert.True(rhythm.IsSolved);
            Assert.True(rhythm.Bomb.IsSolved());
            Assert.Equal(0, rhythm.Bomb.NumStrikes);
            // Half a game second after solving, the machine moves to NoSubComponent.
            GameHarness.RunGameSeconds(0.5f);
            Assert.Same(rhythm.SubComponents.NoSubComponent, rhythm.SubComponents.CurrentSubComponent);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheRhythmModuleStrikesWhenTheLastPartIsActedOn()
        {
            Assets.Scripts.Components.RhythmHeavenComponent rhythm = GameHarness.StartPrototypeRound<Assets.Scripts.Components.RhythmHeavenComponent>(41, Scenes.BuildRhythmPrototype);

            // With true, the last part is acted on as well, which strikes once and leaves the
            // module unsolved.
            Assert.True(GameHarness.PlayRhythm(rhythm, true));

            Assert.False(rhythm.IsSolved);
            Assert.Equal(1, rhythm.Bomb.NumStrikes);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheRhythmModuleRestartsWithoutAStrikeOnAPressOutOfTime()
        {
            Assets.Scripts.Components.RhythmHeavenComponent rhythm = GameHarness.StartPrototypeRound<Assets.Scripts.Components.RhythmHeavenComponent>(42, Scenes.BuildRhythmPrototype);
            SubComponentMachine machine = rhythm.SubComponents;
            // The wait requires the first warm-up button to be current and animatingCount to be
            // zero, so the presses land while no animation is running.
            GameHarness.PressPart(machine.StartButton);
            Assert.True(Engine.RunUntil(() => machine.CurrentSubComponent == machine.WarmUpButton1 && Private<int>(machine, "animatingCount") == 0, 600));

            // Out of the valid window (early in the first beat), the press is taken but restarts the sequence.
            GameHarness.RunGameSeconds(0.1f);
            // The early press is still recorded as Interacted. The follow-up press comes before
            // the sequence returns to the start button, and the restart clears that button's
            // Interacted flag without adding a strike.
            GameHarness.PressPart(machine.WarmUpButton1);
            Assert.True(machine.WarmUpButton1.Interacted);
            GameHarness.PressPart(machine.WarmUpButton1);

            Assert.True(Engine.RunUntil(() => machine.CurrentSubComponent == machine.StartButton, 600));
            Assert.False(machine.StartButton.Interacted);
            Assert.Equal(0, rhythm.Bomb.NumStrikes);
            Assert.False(rhythm.IsSolved);
            Assert.Empty(GameHarness.PrototypeErrors);
        }

        [Fact]
        public void TheTutorialButtonOpensItsLidCountsTheHoldAndReportsTheRelease()
        {
            // Unlike the other modules, the tutorial button is instantiated by hand after a
            // "firsttime" round is prepared. The release counter is attached before the first
            // engine step.
            GameHarness.PrepareRound("firsttime", null, 1);
            TutorialButtonComponent module = UnityEngine.Object.Instantiate(Scenes.BuildTutorialButtonPrototype());
            int releases = 0;
            module.OnReleaseAction = () => releases++;
            Engine.Step();
            Selectable moduleSelectable = module.GetComponent<Selectable>();
            Selectable buttonSelectable = module.button.GetComponent<Selectable>();
            // By default the instruction is Press, with the red top shown and the blue top hidden.
            Assert.Equal(BombGame.ButtonInstruction.Press, module.ButtonInstruction);
            Assert.True(module.button.Button_Top_Red.activeSelf);
            Assert.False(module.button.Button_Top_Blue.activeSelf);

            // With the default lid behaviour, interacting with the module itself opens the lid.
            moduleSelectable.HandleInteract();
            Assert.True(module.LidAnimator.GetBool("IsLidOpen"));

            // A release with no press started is ignored.
            buttonSelectable.OnInteractEnded();
            Assert.Equal(0, releases);

            // The hold threshold lies between 0.25 and 0.75 game seconds: holding is still false
            // after 0.25 and true after a further 0.5.
            buttonSelectable.HandleInteract();
            GameHarness.RunGameSeconds(0.25f);
            Assert.False(module.IsHolding);
            GameHarness.RunGameSeconds(0.5f);
            Assert.True(module.IsHolding);
            // Ending the press reports exactly one release, clears holding and turns the LED off.
            buttonSelectable.OnInteractEnded();
            Assert.Equal(1, releases);
            Assert.False(module.IsHolding);
            Assert.True(module.LED_Off.activeSelf);

            // Cancelling from the button closes the lid again.
            buttonSelectable.HandleCancel();
            Assert.False(module.LidAnimator.GetBool("IsLidOpen"));
        }

        [Fact]
        public void TheTutorialButtonLidFollowsTheSelectionWhenSetToOpenOnSelection()
        {
            GameHarness.PrepareRound("firsttime", null, 1);
            TutorialButtonComponent module = UnityEngine.Object.Instantiate(Scenes.BuildTutorialButtonPrototype());
            // The lid behaviour is switched to OnSelection before the first engine step.
            module.LidBehaviour = TutorialButtonComponent.OpenLidBehaviour.OnSelection;
            Engine.Step();
            Selectable moduleSelectable = module.GetComponent<Selectable>();
            Selectable buttonSelectable = module.button.GetComponent<Selectable>();

            // With OnSelection, selecting the module opens the lid without any interact.
            moduleSelectable.HandleSelect(true);
            Assert.True(module.LidAnimator.GetBool("IsLidOpen"));
            // Moving onto the module's own button keeps the lid open; leaving the button for the module too.
            moduleSelectable.HandleDeselect(buttonSelectable);
            buttonSelectable.HandleDeselect(moduleSelectable);
            Assert.True(module.LidAnimator.GetBool("IsLidOpen"));

            // A deselect with no next selectable, which means leaving the module entirely, closes
            // the lid.
            moduleSelectable.HandleDeselect(null);
            Assert.False(module.LidAnimator.GetBool("IsLidOpen"));
        }
    }
}
