namespace MiroRel.Polyworks
{
    /// <summary>
    /// Base addresses of the REST API that an instance serves on the local port it reports, one
    /// per API version.
    /// </summary>
    public static class ConfigDataSource
    {
        public static string BaseUrlV2_0(int port)
        {
            return BaseUrl(port, "2.0");
        }

        public static string BaseUrlV1_2(int port)
        {
            return BaseUrl(port, "1.2");
        }

        public static string BaseUrlV1_1(int port)
        {
            return BaseUrl(port, "1.1");
        }

        public static string BaseUrlV1_0(int port)
        {
            return BaseUrl(port, "1.0");
        }

        private static string BaseUrl(int port, string version)
        {
            return "http://127.0.0.1:" + port + "/api/userdata/v" + version + "/";
        }
    }
}
