/*
 * A command tree node tagged with NodeState.RadialMenu that carries a menu ID; New is a compiled
 * factory that returns instances as CustomTreeNode.
 */
using System;
using System.Linq.Expressions;

namespace BriteZa.SmartUi
{
    class RadialMenuNode : CommandAttributeNode
    {
        public string MenuID { get; set; }

        public static readonly Func<CustomTreeNode> New = Expression.Lambda<Func<RadialMenuNode>>(
                Expression.New(typeof(RadialMenuNode)))
            .Compile();

        public RadialMenuNode() : base(NodeState.RadialMenu)
        {
        }
    }
}
