// The scene registry: the build index of each scene and the builder that stands for its scene file.
using EngineHost;

public static class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene(1, Village.Build);
        Host.RegisterScene(2, Map.Build);
        for (int n = 0; n <= 50; n++)
        {
            int level = n;
            Host.RegisterScene(level + 3, () => Level.Build(level));
        }
    }
}
