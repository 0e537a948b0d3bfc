/*
 * Defines a handler taking a sender and a WriteBackData value as its second argument.
 */
namespace gui
{
    public delegate void WriteBackEventHandler(object sender, WriteBackData e);
}
