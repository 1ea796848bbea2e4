// Stands in for the Post Processing Stack v1 (UnityEngine.PostProcessing): the camera component that src/
// switches on and off. It keeps its state and draws nothing.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }
}
