using System;
using UnityEngine;

namespace NodeCanvas.Framework.Internal
{

    ///<summary>A BBParameter for an object type</summary>
    [Serializable]
    public class BBObjectParameter : BBParameter<object>
    {

        [SerializeField]
        private Type _type;
        public override Type varType { get { return _type; } }

        ///<summary>Default ctor for object BBParameter</summary>
        public BBObjectParameter()
        {
            // _type starts out null, so this always leaves the stored value cleared.
            SetType(typeof(object));
        }

        ///<summary>Specialized ctor for object BBParameter with object type</summary>
        ///<param name="t"></param>
        public BBObjectParameter(Type t)
        {
            SetType(t);
        }

        /// <summary>
        /// A null type becomes object. Changing to a different type drops the stored value, while
        /// setting the same type again keeps it.
        /// </summary>
        public void SetType(Type t)
        {
            if (t == null) { t = typeof(object); }
            if (t != _type) { _value = null; } //ensure value reset if new type is different
            _type = t;
        }

    }
}
