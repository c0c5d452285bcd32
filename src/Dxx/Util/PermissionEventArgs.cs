/*
 * Event argument types that carry a request code with either one permission name, plus a message
 * for errors, or the lists of denied and granted permissions.
 */
using UnityEngine;
using System;

namespace Dxx.Util
{
    /// <summary>
    /// Inherits requestCode and permission from CheckEventArgs, so an error keeps the request it
    /// belongs to.
    /// </summary>
    public class ErrorEventArgs : CheckEventArgs
    {
        public string message { get; set; }
    }

    public class CheckEventArgs : EventArgs
    {
        public int requestCode { get; set; }

        public string permission { get; set; }
    }

    public class ResultEventArgs : EventArgs
    {
        public int requestCode { get; set; }

        public string[] denined { get; set; }

        public string[] granted { get; set; }
    }
}
