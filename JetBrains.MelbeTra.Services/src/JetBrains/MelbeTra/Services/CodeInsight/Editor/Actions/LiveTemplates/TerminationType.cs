namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
    /// <summary> 
    /// Possible types of template termination. 
    /// </summary> 
    public enum TerminationType 
    {   
        /// <summary>
        /// Template was cancelled by user in some way
        /// </summary> 
        Cancelled, 
        /// <summary>
        /// Template was terminated explicitly
        /// </summary> 
        Terminated, 
        /// <summary>
        /// Template has been successfully completed by user, and is now finished
        /// </summary> 
        Finished,
        // The names the add-in's template session uses: the user cancels or accepts the template
        Cancel = Cancelled,
        Accept = Finished
    } 
}
