namespace MeltaTor.Shared.Delegates
{
    public delegate void Proc();

    public delegate void Proc<T>(T arg);

    /// <summary>Store engine callback naming the store being worked on.</summary>
    public delegate void SetProgressLabelCallBack(int labelNumber);

    /// <summary>Store engine callback with the overall and the current stage percentage.</summary>
    public delegate void SetUpdateProgressCallBack(int total, int stage);
}
