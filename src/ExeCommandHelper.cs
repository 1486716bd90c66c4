using System;
using System.Diagnostics;

namespace Melvevan.WS.Renderer
{
    public class ExeCommandHelper
    {
        /// <summary>
        /// Runs commandtext through cmd.exe. It is passed both as the arguments and again on
        /// standard input, followed by "exit" so the shell ends and ReadToEnd can return.
        /// Returns null when the command can't be run.
        /// </summary>
        public static string ExeCommand(string commandtext)
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";//确定程序名
            p.StartInfo.Arguments = commandtext;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;//可能接受来自调用程序的输入信息
            p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
            p.StartInfo.RedirectStandardError = true;//重定向标准错误输出
            p.StartInfo.CreateNoWindow = false;
            string output = null;//输出字符串
            try
            {
                p.Start();//启动程序
                p.BeginErrorReadLine();//读走标准错误输出，以免其管道写满后程序阻塞
                p.StandardInput.WriteLine(commandtext);//向cmd窗口发送输入信息
                p.StandardInput.WriteLine("exit");
                // Standard error is drained in the background and dropped; standard output is returned.
                output = p.StandardOutput.ReadToEnd();//获取cmd窗口的输出信息
                p.WaitForExit();//等待完成
                p.Close();
            }
            catch (Exception)
            {
                // On failure null is returned, so callers can tell it from any output.
                output = null;
            }
            return output;
        }
    }
}
