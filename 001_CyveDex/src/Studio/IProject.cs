using System.IO;

namespace CyveDex.Studio
{
   /// <summary>
   /// A marker interface which adds functionallity to objects that implement it.  
   /// </summary>
   public interface IProject
   {
      /// <summary>
      /// Opens a named file belonging to the project as a stream.
      /// </summary>
      Stream GetProjectFile(string fileName);
   }

}
