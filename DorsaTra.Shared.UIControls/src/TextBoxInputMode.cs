/// <summary>Enum for the TextBox Filter Behavior</summary>
public enum TextBoxInputMode
{
    /// <summary>None</summary>
    None,

    /// <summary>User is limited to inputing only a valid Decimal Value</summary>
    DecimalInput,

    /// <summary>User is limited to inputting only digits</summary>
    DigitInput
}
