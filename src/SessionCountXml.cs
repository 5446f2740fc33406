/*
 * Holds a session count that XML serialization writes as attribute "sc".
 */
using System.Xml;
using System.Xml.Serialization;

namespace RaldaVo
{
    public class SessionCountXml
    {
        [XmlAttribute("sc")]
        public int sessionCount;
    }
}
