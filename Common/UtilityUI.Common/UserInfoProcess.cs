/*
 * 输入框提示文字的处理：获得焦点时去掉提示，失去焦点且为空时显示提示。
 */
using System.Windows;
using System.Windows.Controls;

namespace UtilityUI.Common
{
    public static class UserInfoProcess
    {
        /// <summary>
        /// 文本框的提示文字切换
        /// </summary>
        public static void ExchangePrompt(TextBox txtInput, string strPrompt, bool bFocused)
        {
            if (bFocused)
            {
                // Only the exact prompt text is cleared, so real input stays when the box gains
                // focus.
                if (txtInput.Text == strPrompt)
                {
                    txtInput.Text = string.Empty;
                }
            }
            else if (txtInput.Text.Trim() == string.Empty)
            {
                // Input that is blank or only spaces counts as empty and is replaced by the
                // prompt.
                txtInput.Text = strPrompt;
            }
        }

        /// <summary>
        /// 密码框的提示文字切换（提示放在密码框上层的 TextBlock 中）
        /// </summary>
        public static void ExchangePrompt(string strPassword, TextBlock txbHint, string strPrompt, bool bFocused)
        {
            // The hint text is rewritten on each call. It is visible only when the box is
            // unfocused and the password is empty; no trimming is applied, so a single-space
            // password keeps the hint hidden.
            txbHint.Text = strPrompt;
            txbHint.Visibility = (bFocused || strPassword != string.Empty) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 文本框的输入内容，显示提示文字时为空
        /// </summary>
        public static string ReplacePrompt(TextBox txtInput, string strPrompt)
        {
            // Input equal to the prompt reads as empty, and anything else is returned trimmed, so
            // " 138 " gives "138".
            return txtInput.Text == strPrompt ? string.Empty : txtInput.Text.Trim();
        }
    }
}
