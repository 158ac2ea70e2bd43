// Interim: namespaces named in using lines of files already in the build whose own files are not yet built.
namespace RedBudWPF.UIWriter { }
namespace RedBudWPF.RedBudUI.UICommands { }
