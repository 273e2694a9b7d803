/*
 * Event data for a function menu click: the item's name and header, settable only within this
 * assembly.
 */
using System;
namespace CalraNor.Views.Menu.Eargs
{
    public class EargsFunctionMenuClick : EventArgs
    {
        public String ControlName { get; internal set; }

        public String ControlHeader { get; internal set; }
    }
}
