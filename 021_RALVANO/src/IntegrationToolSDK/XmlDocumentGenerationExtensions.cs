/*
 * Defines an exception that reports a fixed message, and an XmlDocument extension that walks a
 * path level by level and appends missing child elements. Starting at the root named by
 * rawPathLevels[0], each deeper level is looked for under every node at the current path; levels
 * with an index below createSkipLevel are walked but never created. Example: ["a","b","c"] with
 * the default skip level 2 never creates b, and adds c only under existing /a/b elements.
 */
using System;
using System.Linq;
using System.Xml;

/// <summary>
/// XmlGeneration exception.
/// </summary>
class XmlGenerationException: ApplicationException {
  string _message;

  public XmlGenerationException(string message) {
    _message = message;
    }

  public override string Message {
    get { return _message; }
    }

  } // class

/// <summary>
/// XmlDocument generation extensions.
/// </summary>
namespace RALVANO.IntegrationToolSDK {
  public static class XmlDocumentGenerationExtensions {
    public static void GenerateElementsByLevelPath(this XmlDocument xmlDocument, string[] rawPathLevels,
      bool useXsiNil = true, int createSkipLevel = 2) {

      // The path is absolute, so the first entry must name the document element, and the array
      // must not be empty.
      string _xpath = "/" + rawPathLevels[0];

      for (int index = 1; index < rawPathLevels.Length; index++) {
        string path = rawPathLevels[index];

        XmlNodeList nodeList = xmlDocument.SelectNodes(_xpath);

        foreach (XmlNode node in nodeList) {
          int exist = node.SelectNodes("./" + path).Count;

          if (exist == 0 && index >= createSkipLevel) {
            XmlElement createElement = xmlDocument.CreateElement(path);

            // Only the last level, when newly created, gets xsi:nil="true"; elements that already
            // existed are left unmarked.
            if (useXsiNil && index == rawPathLevels.Length - 1) {
              var att = xmlDocument.CreateAttribute("xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
              att.Value = "true";

              createElement.Attributes.Append(att);
              }

            node.AppendChild(createElement);
            } // if
          } // foreach

        // Because every node at this level now has the child, the longer XPath reaches all of
        // them, including ones just created.
        _xpath = _xpath + "/" + path;
        } // for
      } // method
    } // class
  } // namespace
