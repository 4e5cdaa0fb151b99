namespace DorraNor.Helpers
{
    /// <summary>
    /// Platform codes the backend keeps with purchases and registrations.
    /// </summary>
    public static class Platforms
    {
        public const int Android = 1;
        public const int iOS = 2;
    }
}
