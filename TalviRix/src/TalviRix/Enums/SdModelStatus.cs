/*
 * Lists model states; Denied is zero, so it is the default value.
 */
namespace TalviRix.Enums {

public enum SdModelStatus {
    Denied,
    Confirmed,
    Pending,
    Uploaded,
    NotUploaded,
    Deleted,
    Unknown
}

}
