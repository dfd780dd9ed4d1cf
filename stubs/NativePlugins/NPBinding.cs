// Stand-in for VoxelBusters Native Plugins' NPBinding: gives the one local notification service.
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    public static NotificationService NotificationService { get; } = new NotificationService();
}
