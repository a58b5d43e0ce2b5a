// Namespace do editor de niveis (ButtonSaveLoad.cs faz using dele)
namespace GameEditor
{
}
