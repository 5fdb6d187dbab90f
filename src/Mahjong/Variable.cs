/*
 * Base type for script variables: it stores a name and declares virtual reset, kind, assignment,
 * read and arithmetic operations taking another variable, an int or text, whose base versions do
 * nothing or return neutral values, so a subclass overrides only what its kind supports.
 */
namespace Mahjong
{
    public class Variable
    {
        /// <summary>
        /// Set through SetName; the runner and ScriptBlock set it to the key under which the
        /// variable is stored.
        /// </summary>
        protected string name;

        public string Name
        {
            get
            {
                return name;
            }
        }

        public virtual void SetName(string name)
        {
            this.name = name;
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// None here; ScriptBlock.SaveStateTo copies any kind other than Int as a string.
        /// </summary>
        public virtual ValueKind GetKind()
        {
            return ValueKind.None;
        }

        public virtual void Assign(Variable other)
        {
        }

        public virtual void Assign(int value)
        {
        }

        public virtual void Assign(string text)
        {
        }

        /// <summary>
        /// The base reads return 0 here and null from GetString, so an unsupported read gives a
        /// neutral value.
        /// </summary>
        public virtual int GetInt()
        {
            return 0;
        }

        public virtual string GetString()
        {
            return null;
        }

        public virtual void Add(Variable other)
        {
        }

        public virtual void Add(int value)
        {
        }

        public virtual void Add(string text)
        {
        }

        public virtual void Subtract(Variable other)
        {
        }

        public virtual void Subtract(int value)
        {
        }

        public virtual void Subtract(string text)
        {
        }

        public virtual void Multiply(Variable other)
        {
        }

        public virtual void Multiply(int value)
        {
        }

        public virtual void Multiply(string text)
        {
        }

        public virtual void Divide(Variable other)
        {
        }

        public virtual void Divide(int value)
        {
        }

        public virtual void Divide(string text)
        {
        }

        public virtual void Modulo(Variable other)
        {
        }

        public virtual void Modulo(int value)
        {
        }

        public virtual void Modulo(string text)
        {
        }
        
        public virtual string GetDisplayText()
        {
            return "";
        }
    }
}
