/*
 * Runs MyForm's message loop until that window closes.
 */
using System;
using System.Windows.Forms;

namespace NormalTwoVars
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MyForm());
        }
    }
}
