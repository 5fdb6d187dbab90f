namespace Mahjong
{
    public class Variable
    {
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

        public virtual ValueKind GetKind()
        {
            return ValueKind.None;
        }

        public virtual void Assign(Variable var)
        {
        }

        public virtual void Assign(int val)
        {
        }

        public virtual void Assign(string n)
        {
        }

        public virtual int GetInt()
        {
            return 0;
        }

        public virtual string GetString()
        {
            return null;
        }

        public virtual void Add(Variable var)
        {
        }

        public virtual void Add(int v)
        {
        }

        public virtual void Add(string s)
        {
        }

        public virtual void Subtract(Variable var)
        {
        }

        public virtual void Subtract(int v)
        {
        }

        public virtual void Subtract(string s)
        {
        }

        public virtual void Multiply(Variable var)
        {
        }

        public virtual void Multiply(int v)
        {
        }

        public virtual void Multiply(string s)
        {
        }

        public virtual void Divide(Variable var)
        {
        }

        public virtual void Divide(int v)
        {
        }

        public virtual void Divide(string s)
        {
        }

        public virtual void Modulo(Variable var)
        {
        }

        public virtual void Modulo(int v)
        {
        }

        public virtual void Modulo(string s)
        {
        }
        
        public virtual string GetDisplayText()
        {
            return "";
        }
    }
}
