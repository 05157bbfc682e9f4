/// <summary>
/// Test bomb component whose keypad buttons page through SymbolPool.Symbols: each button press
/// fills the buttons with the next batch, blanks the rest once the pool runs out, then starts over.
/// Start gives every button its parent and index before showing the first batch; both button
/// callbacks return false and IsLocked follows the bomb's detonation.
/// </summary>
public class TestKeypad : BombComponent, IButtonParent
{

    public KeypadButton[] buttons;
    private int symbolIndex;

    protected override void Start()
    {
        symbolIndex = 0;

        for (int i = 0; i < buttons.Length; i++)
        {
            KeypadButton keyPress = buttons[i];
            keyPress.ParentComponent = this;
            keyPress.ButtonIndex = i;
        }

        ShowNextSymbols();
    }

    private void ShowNextSymbols()
    {
        // With 4 buttons and 10 symbols the pages are symbols 0–3, 4–7, then 8–9 with two blanks,
        // after which symbolIndex wraps to 0.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (symbolIndex < SymbolPool.Symbols.Count)
            {
                buttons[i].Text.text = SymbolPool.Symbols[symbolIndex];
                symbolIndex++;
            }
            else
            {
                buttons[i].Text.text = string.Empty;
            }
        }

        if (symbolIndex >= SymbolPool.Symbols.Count)
        {
            symbolIndex = 0;
        }
    }

    public bool ButtonDown(int index)
    {
        ShowNextSymbols();
        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    public bool IsLocked()
    {
        return this.Bomb.HasDetonated;
    }
}
