/*
 * Lists the method byte values of binary frames in three ranges: commands sent to the tracking
 * service, feedback the service sends unasked, and multi-screen service methods.
 */
namespace FenreRen.Impl
{
    /// <summary>
    /// The second byte of a binary frame: the command, or what the feedback is.
    /// </summary>
    public enum MethodType : byte
    {
        /// <summary>
        /// Each unnumbered member is one more than the one before it, so get_version_info is 21.
        /// </summary>
        connect_service = 1,
        disconnect_service,
        is_connected_service,
        check_alive_service,
        get_camera_list,
        open_camera,
        close_camera,
        get_last_used_camera,
        start_heart,
        stop_heart,
        set_camera_config,
        get_camera_config,
        enable_camera_receiver,
        set_indicator_format,
        get_indicator_format,
        enable_indicator_receiver,
        enable_gesture_layer,
        register_gesture,
        unregister_gesture,
        unregister_all_gestures,
        get_version_info,

        /// <summary>
        /// The feedback values run from 40, so ixravia_error is 44.
        /// </summary>
        tracker_update = 40,
        gesture_layer_update,
        camera_update,
        indicator_update,
        ixravia_error,

        /// <summary>
        /// The multi-screen values run from 60 to 68.
        /// </summary>
        multiservice_init = 60,
        multiservice_client_start,
        multiservice_client_stop,
        multiservice_client_search,
        multiservice_client_server_disconnected,
        multiservice_client_registered_client,
        multiservice_client_unregistered_client,
        multiservice_client_receive_client_message,
        multiservice_client_receive_server_message
    }
}
