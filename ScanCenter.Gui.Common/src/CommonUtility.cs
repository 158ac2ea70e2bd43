/*
 * Static helpers for the file system and for text encoding. They reveal a file in Windows
 * Explorer, delete a directory and report failure as false, and convert strings to and from Base64
 * through UTF-8. The methods are independent and keep no state.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace Calterel.Gui.Common
{
   public class CommonUtility
    { 
       public static void OpenExplorer(string filePath)
       {
           // Returns quietly for an empty path or for a path that is not an existing file, so
           // directories are never revealed. A null path throws on the Length access.
           if (filePath.Length < 1 || File.Exists(filePath) == false)
           {
               return;
           }
           // Explorer's /select switch opens the parent folder with the file highlighted. The
           // quotes keep paths that contain spaces or commas as one argument.
           String explorerCmd = "/select,\"" + filePath + "\"";
           Process.Start("explorer.exe", explorerCmd);
       }

       public static bool  DeleteDirectory (string userDir, bool recursive)
       {

           bool result = false; 
           try
           {
               // With recursive false the directory must be empty. Any exception, such as a
               // missing directory or an access failure, leaves result false.
               Directory.Delete(userDir, recursive);
               result = true;
           }
           catch (Exception e)
           {
               // If the app does not have sufficient priviledges 
               // it might cause an exception.
           }

           return result;
       }

       public static string EncodeToBase64(string input)
       {
           // Example: "hi" is the bytes 0x68 0x69, which encode to "aGk=".
           byte[] bytesToEncode = Encoding.UTF8.GetBytes(input);
           return Convert.ToBase64String(bytesToEncode);
       }
       public static string DecodeFromBase64(string input)
       {
           // Input that is not valid Base64 throws FormatException here, and it is not caught.
           byte[] decodeBytes = Convert.FromBase64String(input);
           return Encoding.UTF8.GetString(decodeBytes);

       }
    }


}
