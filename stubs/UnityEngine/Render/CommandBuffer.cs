// Stand-in for Unity's UnityEngine.Rendering command buffers and render-pipeline hooks: no renderer, so commands do nothing and the camera events are never raised.
using System;

namespace UnityEngine.Rendering
{
    public class CommandBuffer : IDisposable
    {
        public string name { get; set; }

        public void Clear()
        {
        }

        public void SetProjectionMatrix(Matrix4x4 proj)
        {
        }

        public void SetRenderTarget(RenderTargetIdentifier rt)
        {
        }

        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, int shaderPass, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties)
        {
        }

        public void Release()
        {
        }

        public void Dispose()
        {
        }
    }

    public struct RenderTargetIdentifier
    {
        /// <summary>
        /// Every texture converts to the same default identifier here, unlike Unity, where the
        /// identifier refers to that texture.
        /// </summary>
        public static implicit operator RenderTargetIdentifier(RenderTexture tex) => default;
    }

    public struct ScriptableRenderContext
    {
        public void ExecuteCommandBuffer(CommandBuffer commandBuffer)
        {
        }
    }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
    }
}
