/*
 * Reads an XML string into a simple tree of XNode objects. ReadToFollowing finds the named root,
 * and parseSubtree then recurses once per element, storing text as content and returning at the
 * matching end tag. Attributes, comments and whitespace are skipped.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace Dratetix
{
	public class XNode
	{
		public string name;
		public string content;
		public List<XNode> children;
		public bool hasChildren;
		
		public XNode(string nodeName)
		{
			this.name = nodeName;
			this.content = string.Empty;
			this.children = null;
			this.hasChildren = false;
		}
	}
	
	public class XmlParser
	{
		public XmlParser()
		{
		}
		
		public static XNode parse(string xmlDoc, string rootName)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			
			using (XmlReader reader = XmlReader.Create(new StringReader(xmlDoc), settings))
			{
				reader.ReadToFollowing(rootName);
				
				return parseSubtree(reader, rootName);
			}
		}
			
		private static XNode parseSubtree(XmlReader reader, string rootName)
		{
			XNode node = new XNode(rootName);
			
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if(node.children == null)
						{
							node.hasChildren = true;
							node.children = new List<XNode>();
						}
						
						if(reader.IsEmptyElement)
						{
							node.children.Add(new XNode(reader.Name));
						}
						else
						{
							// For <a><b>1</b><c/></a>, a gets two children: b with content 1, and
							// c as an empty leaf.
							node.children.Add(parseSubtree(reader, reader.Name));
						}
						
						break;
						
					case XmlNodeType.Text:
						// Text sets hasChildren to false, yet any children already read stay in
						// the list.
						node.hasChildren = false;
						node.content = reader.Value;
						break;

					case XmlNodeType.EndElement:
						return node;
				}
			}
			
			return node;
		}
	}
}
