/*
 * Event argument classes that carry an index, a set of indices, progress counters with a message,
 * a file name with a handled flag, or a plain message.
 */
using System;

namespace Common;

public class IndexEventArgs: EventArgs
{
    public int index;

    public IndexEventArgs(int index)
    {
        this.index = index;
    }
}

public class IndicesEventArgs : EventArgs
{
    public int[] indices;

    public IndicesEventArgs(int[] indices)
    {
        this.indices = indices;
    }

}

public class ProgressEventArgs : EventArgs
{
    public int ProgressPercentage
    {
        get
        {
            // Multiplying before the integer division keeps precision: 3 of 8 gives 37. Values
            // above 100 are clamped to 100, and a TotalIteration of zero throws
            // DivideByZeroException.
            int prog = CurrentIteration * 100 / TotalIteration;
            return prog > 100 ? 100 : prog;
        }
    }

    public int CurrentIteration { get; set; }
    public int TotalIteration { get; set; }
    public string Message { get; set; }


    public ProgressEventArgs(int CurrentIteration, int TotalIteration, string Message)
    {
        this.CurrentIteration = CurrentIteration;
        this.TotalIteration = TotalIteration;
        this.Message = Message;
    }
}

public class FileEventArgs : EventArgs
{
    public string FileName { get; set; }
    public bool Handled { get; set; }
    public FileEventArgs(string fileName)
    {
        // Starts false so that handlers can set it to show the file was dealt with.
        Handled = false;
        FileName = fileName;
    }
}

public class MessageEventArgs : EventArgs
{
    public string Message { get; set; }

    public MessageEventArgs(string message)
    {
        Message = message;
    }
}
