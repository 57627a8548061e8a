/*
 * Declares export hooks: start and end around a save path, plus per-hierarchy start and end, the
 * start returning a bool.
 */
using Util;
using UnityEditor;
using UnityEngine;


namespace Util{
  public interface CustomExport{
     void StartHierarchysExport(string savePath);
     bool StartEachHierarchyExport(string hierarchyPath);
     void EndEachHierarchyExport(string hierarchyPath);
     void EndHierarchysExport(string savePath);
  }
}
