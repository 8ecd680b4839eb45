namespace Evvotor.ServerRender.Client
{
    /// <summary>
    /// Outcome of one call to the rendering server; Content holds the JSON that was not sent.
    /// </summary>
    public class Result
    {
        public int StatusCode { get; set; }
        public bool Success { get; set; }
        public string Error { get; set; }
        public string Content { get; set; }
    }
}
