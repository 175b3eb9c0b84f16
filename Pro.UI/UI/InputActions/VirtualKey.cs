/*
 * Lists the keys a shortcut may use. GetData parses each name as a WPF Key, so every name here
 * must match a Key member.
 */
namespace Pro.UI.InputActions
{
    /// <summary>The keys a keyboard shortcut can use; each is named after its System.Windows.Input.Key.</summary>
    public enum VirtualKey
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        NumPad0, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Space, Return, Escape, Back, Tab, Delete, Insert, Home, End, PageUp, PageDown,
        Left, Up, Right, Down,
        /// <summary>
        /// TypesText counts every key from OemComma onward as text, so any key added after these is
        /// treated as a text key too.
        /// </summary>
        OemComma, OemPeriod, OemPlus, OemMinus, OemQuestion, OemSemicolon, OemQuotes, OemOpenBrackets, OemCloseBrackets
    }
}
