/*
 * Holds one property as an id, a string value and an optional untyped extra object.
 */
namespace Calterel.Gui.Common.Property
{
    public class PropertyData
    {
        private string propertyId_;
        private string propertyValue_;
        private object extraData_;

        public string Id
        {
            get { return propertyId_; }
            set { propertyId_ = value; }
        }

        public string Value
        {
            get { return propertyValue_; }
            set { propertyValue_ = value; }
        }

        public object Extra
        {
            get { return extraData_; }
            set { extraData_ = value; }
        }

        /// <summary>
        /// Returns only the value, so the default text display shows the value rather than the type
        /// name. It returns null when Value has never been set.
        /// </summary>
        public override string ToString()
        {
            return propertyValue_;
        }
    }
}
