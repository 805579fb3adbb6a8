/*
 * Exception carrying one of three ManagedException reasons in the public type field. The
 * constructor sets only that field, so Content stays null until a caller assigns it.
 */
using System;
using LanroVel.Inspector;
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class CustomException : Exception
    {
        public enum ManagedException
        {
            CV_NoControl,
            CV_NoItems,
            CV_NoItemsNoSnaps
        }
        public ManagedException type;
        public CustomException(ManagedException type)
        {
            this.type = type;
        }

        public string Content { get; set; }
    }
}
