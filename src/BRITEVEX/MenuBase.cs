/*
 * Supplies two parameterless public methods, each showing its own fixed text in a Windows Forms
 * message box.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;
using BRITEVEX;


namespace BRITEVEX
{
   public class MenuBase
   {
       public void Method1()
       {
           MessageBox.Show("Method1 tester1");
       }

       public void Method2()
       {
           MessageBox.Show("Method2 tester2");            
       }
   }
}
