/*
 * Lists the failure outcomes of serial-box and motor operations, from opening the port through
 * test mode, flashing, motor settings and readings, with none marking success.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    /// <summary>
    /// Members take implicit sequential values by position, so inserting or reordering members
    /// changes the numbers of all later ones, which matters wherever a value is stored or compared
    /// as an integer.
    /// </summary>
    public enum ComErr
    {
        /// <summary>
        /// As the first member, none has the value 0, which is also default(ComErr) for an
        /// uninitialised field or variable.
        /// </summary>
        none,
        comport_invalid_failure,
        comport_open_failure,
        tib_init_failure,
        enter_test_mode_failure,
        read_firmware_failure,
        read_user_memory_failure,
        read_secondary_user_memory_failure,
        write_secondary_user_memory_failure,
        start_motor_failure,
        stop_motor_failure,
        enter_data_flash_failure,
        exit_data_flash_failure,
        erase_data_flash_failure,
        write_firmware_failure,
        flash_sequencing_failure,
        cable_connections_failure,
        opto_test_failure,
        checksum_error,
        motor_program_version_failure,
        set_brake_failure,
        set_rotation_failure,
        set_cutback_speed_failure,
        set_cutback_slope_failure,
        set_max_air_flow_failure,
        set_slew_rate_failure,
        set_blower_constants_failure,
        set_speed_demand_failure,
        set_torque_demand_failure,
        set_airflow_demand_failure,
        request_speed_failure,
        request_checksum_failure,
        request_controller_revision_failure,
        request_controller_type_failure,
        request_demand_failure,
        request_horsepower_failure,
        request_protocol_version_failure,
        request_status_failure,
        request_multiple_readings,
        request_history_failure,
        request_torque_failure,
        request_serial_number_failure,
        request_voltage_failure,
        motor_airflow_mode_failure,
        motor_speed_mode_failure,
        motor_torque_mode_failure,
        zalvolor_motor_validation_failure,
        request_software_version_failure,
        request_temperature_failure,
        set_speed_loop_constants_failure,
        store_profile_in_buffer_failure,
        execute_buffer_failure,
        load_and_execute_profile_failure,
        set_address_failure,
        set_address_conditional_failure,
        set_pulse_time_scale_failure,
        set_pulse_amplitude_scale_failure,
        read_pulse_profile_catalog_failure,
        request_controller_revision_and_type_failure,
        disable_test_mode_failure,
        go_failure,
        comport_purge_failure,
    }
}
