namespace GetInstalledSoftware.Model
{
    /// <summary>
    /// Registry value names, and the values GetAntiViruInfo caches as it reads them.
    /// </summary>
    public static class ConstValue
    {
        // 각 백신의 실행 파일 경로를 담은 레지스트리 값 이름
        public const string V3_LITE_EXE_FILE_SUB_KEY = "ExePath";
        public const string ALYAC_EXE_FILE_SUB_KEY = "ExePath";
        public const string NAVER_VACCINE_EXE_FILE_SUB_KEY = "ExePath";

        public static string V3_LITE_ENGINE_VERSION = string.Empty;
        public static string V3_LITE_EXE_FILE_PATH = string.Empty;

        public static string ALYAC_ENGINE_VERSION = string.Empty;
        public static string ALYAC_EXE_FILE_PATH = string.Empty;

        public static string NAVER_VACCINE_ENGINE_FILE_PATH = string.Empty;
        public static string NAVER_VACCINE_NS_ENGINE_PATH = string.Empty;
        public static string NAVER_VACCINE_NS_ENGINE_ADDIN_PATH = string.Empty;
        public static string NAVER_VACCINE_ENGINE_VERSION = string.Empty;
        public static string NAVER_VACCINE_EXE_FILE_PATH = string.Empty;

        public static string WINDOWS_DEFENDER_ENGINE_VERSION = string.Empty;
        public static string MSE_ENGINE_VERSION = string.Empty;
    }
}
