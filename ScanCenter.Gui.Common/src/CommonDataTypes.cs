/*
 * Event-argument types, their handler delegate and a command separator. RectEventArgs<T> carries
 * four edge values of any type. FWEventArgs carries three strings that start empty rather than
 * null. SelectionArgs carries a selected id with a factory-default flag. FWEventHandler is the
 * delegate signature for events that pass FWEventArgs.
 */
using System;

namespace Calterel.Gui.Common
{
    /// <summary>
    /// Adding Event Args
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RectEventArgs<T> : EventArgs
    {
        public T Left
        {
            get { return left_; }
            set {left_ = value;}
        }
      
        public  T Top
        {
            get { return top_; }
            set { top_ = value; }
        }
       
        public T Right
        {
            get { return right_; }
            set { right_ = value; }
        }
       
        public  T Bottom
        {
            get { return bottom_; }
            set { bottom_ = value; }
        }

        /// <summary>
        /// Takes the edges in left, top, right, bottom order and does not check that left &lt;=
        /// right or top &lt;= bottom, so callers that rely on that relation must keep it
        /// themselves.
        /// </summary>
        public RectEventArgs(T left, T top, T right, T bottom)
        {
            left_ = left;
            top_ = top;
            right_ = right;
            bottom_ = bottom;
        }

        private T left_;
        private T top_;
        private T right_;
        private T bottom_;
    }

    public class FWEventArgs : EventArgs
    {
        public string EventId
        {
            get { return eventId_; }
            set { eventId_ = value; }
        }
        
        public string EventData
        {
            get { return eventData_; }
            set { eventData_ = value; }
        }        
        public string ExtraData
        {
            get { return extraData_; }
            set { extraData_ = value; }
        }

        /// <summary>
        /// Because these start as empty strings, handlers can call string members on EventId,
        /// EventData and ExtraData without a null check, unless a setter has assigned null.
        /// </summary>
        private string eventId_ = "";
        private string eventData_ = "";
        private string extraData_ = "";
    }

    public delegate void FWEventHandler(object sender, FWEventArgs e);

    public class SelectionArgs : EventArgs
    {
        /// <summary>
        /// These are public fields rather than properties, so any handler that receives the args
        /// can change them after construction.
        /// </summary>
        public string SelectedId;
        public bool IsFactoryDefault;

        public SelectionArgs(string selectedId_, bool isfactoryDefault_)
        {
            SelectedId = selectedId_;
            IsFactoryDefault = isfactoryDefault_;
        }
    }

    public static class CmdContants
    {
        /// <summary>
        /// This is a single-element array in the form that String.Split(char[]) accepts, so a
        /// dotted command such as "a.b" splits into "a" and "b".
        /// </summary>
        public static char[] cmdSeparator = new char[] { '.' };
    }
}
