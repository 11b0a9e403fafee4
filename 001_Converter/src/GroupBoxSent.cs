/*
 * GroupBox subclass holding a TextBox field that its empty constructor never assigns.
 */
using System;
using System.Windows.Forms;

namespace Converter
{
    internal class GroupBoxSent : GroupBox
    {
        internal TextBox textBoxSent;
        
        internal  GroupBoxSent()
        {
            
        }
    }
}
