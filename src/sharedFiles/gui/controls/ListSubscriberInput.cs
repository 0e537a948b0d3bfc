namespace gui
{
    public partial class ListSubscriber
    {
        /// <summary>
        /// Writes the chosen item's index as one byte
        /// </summary>
        protected unsafe void InputReady(object sender, InputIntEventArgs e)
        {
            byte index = (byte)e.Value;
            raise_OnSet(this, new SetEventArgs(GetChannel(), &index, 1));
        }
    }
}
