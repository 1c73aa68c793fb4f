namespace Aptitude
{
    // how the player places chips
    public enum InputType
    {
        MOUSE,
        KEYBOARD,
        CAMERA,
        CHIPS
    }
}
