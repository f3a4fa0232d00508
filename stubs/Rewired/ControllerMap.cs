// Stand-in for Rewired's ControllerMap: the bindings of one device kind for one category and layout. No setup asset exists, so a map holds what code creates in it.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class ControllerMap
    {
        private readonly List<ActionElementMap> m_elementMaps = new List<ActionElementMap>();
        internal readonly ControllerType m_controllerType;
        internal readonly Guid m_hardwareGuid;
        internal readonly string m_categoryName;
        internal readonly string m_layoutName;

        internal ControllerMap(ControllerType controllerType, Guid hardwareGuid, string categoryName, string layoutName)
        {
            m_controllerType = controllerType;
            m_hardwareGuid = hardwareGuid;
            m_categoryName = categoryName;
            m_layoutName = layoutName;
        }

        public bool CreateElementMap(int actionId, Pole axisContribution, int elementIdentifierId)
        {
            m_elementMaps.Add(new ActionElementMap(actionId, axisContribution, elementIdentifierId));
            return true;
        }

        public ActionElementMap[] GetElementMapsWithAction(int actionId)
        {
            return m_elementMaps.FindAll(map => map.actionId == actionId).ToArray();
        }

        public ActionElementMap GetFirstElementMapWithAction(int actionId)
        {
            return m_elementMaps.Find(map => map.actionId == actionId);
        }
    }
}
