/// <summary>
/// The ids NotificationManager schedules under, so a notification's id casts straight to its type.
/// </summary>
public enum NotificationType
{
    Activity30min = 1,
    Activity12hours = 2,
    Inactivity24hours = 10,
    Recurring2_5hours = 100
}
