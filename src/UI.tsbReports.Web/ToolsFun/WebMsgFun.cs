/*
 * Shows a message to the user by passing it to MyLibrary.JavaScriptExt.Alert.
 */
namespace ToolsFun
{
    public static class WebMsgFun
    {
        /// <summary>
        /// 在目前頁面顯示訊息
        /// </summary>
        public static void Show(string message)
        {
            MyLibrary.JavaScriptExt.Alert(message);
        }
    }
}
