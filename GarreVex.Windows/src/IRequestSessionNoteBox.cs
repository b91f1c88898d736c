/*
 * Lets an implementer raise the RequestSessionNoteBox event with its own event args.
 */
using System;

namespace GarreVex.Windows
{
    public interface IRequestSessionNoteBox
    {
        event EventHandler<RequestSessionNoteBoxEventArgs> RequestSessionNoteBox;
    }

}
