/* Plain stand-in for the native FBX adapter AdapterFbx of 007's LoadFbx: the reading is handed on
   to the Open Asset Import Library (Debian's libassimp). Colours go out as 0xRRGGBBAA. */
#include <string.h>
#include <assimp/cimport.h>
#include <assimp/scene.h>
#include <assimp/postprocess.h>
#include <assimp/material.h>

typedef struct { int indicesCount, pointsCount, normalsCount, uvsCount; } MeshInfo;
typedef struct { unsigned diffuse, specular, emission; int textureIndex; } Material;

#define MAXTEXTURES 256
static const struct aiScene *scene;
static char textures[MAXTEXTURES][260];
static int textureCount;

static int textureOf(const struct aiMaterial *m)
{
    struct aiString path;
    if (aiGetMaterialTexture(m, aiTextureType_DIFFUSE, 0, &path, NULL, NULL, NULL, NULL, NULL, NULL) != aiReturn_SUCCESS) return -1;
    for (int i = 0; i < textureCount; i++) if (!strcmp(textures[i], path.data)) return i;
    if (textureCount == MAXTEXTURES) return -1;
    strncpy(textures[textureCount], path.data, 259);
    return textureCount++;
}

static unsigned rgba(const struct aiMaterial *m, const char *key, unsigned type, unsigned index, unsigned fallback)
{
    struct aiColor4D c;
    if (aiGetMaterialColor(m, key, type, index, &c) != aiReturn_SUCCESS) return fallback;
    #define B(f) ((unsigned)((f) < 0 ? 0 : (f) > 1 ? 255 : (f) * 255 + 0.5f))
    return B(c.r) << 24 | B(c.g) << 16 | B(c.b) << 8 | B(c.a);
}

void CloseCADFile(void)
{
    if (scene) aiReleaseImport(scene);
    scene = NULL;
    textureCount = 0;
}

int OpenCADFile(const char *fName, void (*callback)(int))
{
    CloseCADFile();
    if (callback) callback(0);
    scene = aiImportFile(fName, aiProcess_Triangulate | aiProcess_PreTransformVertices | aiProcess_JoinIdenticalVertices);
    if (!scene) return -2;                      /* the file can't be read */
    for (unsigned i = 0; i < scene->mNumMaterials; i++) textureOf(scene->mMaterials[i]);
    if (callback) callback(100);
    return scene->mNumMeshes;
}

void GetMeshInfo(int i, MeshInfo *info)
{
    const struct aiMesh *m = scene->mMeshes[i];
    info->indicesCount = 0;
    for (unsigned f = 0; f < m->mNumFaces; f++) info->indicesCount += m->mFaces[f].mNumIndices == 3 ? 3 : 0;
    info->pointsCount = m->mNumVertices * 3;
    info->normalsCount = m->mNormals ? m->mNumVertices * 3 : 0;
    info->uvsCount = m->mTextureCoords[0] ? m->mNumVertices * 2 : 0;
}

void GetMesh(int i, int *indices, float *points, float *normals, float *uvs)
{
    const struct aiMesh *m = scene->mMeshes[i];
    int k = 0;
    for (unsigned f = 0; f < m->mNumFaces; f++)
        if (m->mFaces[f].mNumIndices == 3)
            for (int j = 0; j < 3; j++) indices[k++] = m->mFaces[f].mIndices[j];
    for (unsigned v = 0; v < m->mNumVertices; v++)
    {
        memcpy(points + 3 * v, &m->mVertices[v], 3 * sizeof(float));
        if (m->mNormals) memcpy(normals + 3 * v, &m->mNormals[v], 3 * sizeof(float));
        if (m->mTextureCoords[0]) { uvs[2 * v] = m->mTextureCoords[0][v].x; uvs[2 * v + 1] = m->mTextureCoords[0][v].y; }
    }
}

void GetMaterial(int i, Material *out)
{
    const struct aiMaterial *m = scene->mMaterials[scene->mMeshes[i]->mMaterialIndex];
    out->diffuse = rgba(m, AI_MATKEY_COLOR_DIFFUSE, 0xFFFFFFFFu);
    out->specular = rgba(m, AI_MATKEY_COLOR_SPECULAR, 0x000000FFu);
    out->emission = rgba(m, AI_MATKEY_COLOR_EMISSIVE, 0x000000FFu);
    out->textureIndex = textureOf(m);
}

int GetTexturesCount(void) { return textureCount; }

void GetTexture(int i, char *path) { strncpy(path, textures[i], 259); path[259] = 0; }
