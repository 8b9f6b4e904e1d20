namespace SimpleJSON
{
    /// <summary>
    /// Stands for a missing item that was read: it reads as empty, and the first write through it
    /// creates the item in its parent (an object when written by key, an array by index).
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Created;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                return new JSONLazyCreator(this);
            }
            set
            {
                Add(null, value);
            }
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                Add(aKey, value);
            }
        }

        /// <summary>
        /// The first write makes this item an array (null key) or an object (any other key) in the
        /// parent; later writes go into that same node.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (m_Created == null)
            {
                m_Created = aKey == null ? (JSONNode)new JSONArray() : new JSONClass();
                m_Node.Add(m_Key, m_Created);
            }
            m_Created.Add(aKey, aItem);
        }
    }
}
