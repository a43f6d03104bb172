using System.ComponentModel;
using System.Reflection;

namespace ReflectionEase
{
    /// <summary>
    /// Sets the public properties of an object from their text values.
    /// </summary>
    public class Agent
    {
        private readonly object target;

        public Agent(object target)
        {
            this.target = target;
        }

        public void SetObjectProperty(string name, string value)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            property.SetValue(target, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value), null);
        }
    }
}
