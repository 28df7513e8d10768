#!/usr/bin/env bash
# Device stand-ins: starts/stops the serial box + motor simulator (COM7) and the Aldaza handheld
# simulator (COM8) behind socat-made ptys linked in a work dir, builds the LD_PRELOAD shim that
# lets Mono open those ptys, and builds the Feig reader stand-in (libFEUSB.so/libFEISC.so).
#
#   devices.sh start <workdir> [--box-port N] [--aldaza-port N] [--timeout S] [--no-box]
#                    [--no-aldaza] [--box-args "..."] [--aldaza-args "..."]
#       -> prints LD_PRELOAD=... and FAKEMODEM_EVENTS=... (also written to <workdir>/devices.env)
#   devices.sh stop <workdir>
#   devices.sh build <dir>      builds <dir>/libfakemodem.so (the shim only)
#   devices.sh feig <dir>       builds <dir>/libFEISC.so and <dir>/libFEUSB.so
#   devices.sh testhost <dir>   both of them, a copy of these files in <dir>/devices/ and
#                               <dir>/devices.runsettings (LD_PRELOAD for the test host); see USAGE.md
# Logs: <workdir>/.devices/*.log. The simulators stop by themselves after --timeout seconds
# (default 300) without traffic; socat ends with them.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PY="${PYTHON:-python3}"

build_shim() {   # <dir>
    mkdir -p "$1"
    if [ ! -f "$1/libfakemodem.so" ] || [ "$HERE/fakemodem.c" -nt "$1/libfakemodem.so" ]; then
        cc -shared -fPIC -o "$1/libfakemodem.so.tmp" "$HERE/fakemodem.c" -ldl
        mv -f "$1/libfakemodem.so.tmp" "$1/libfakemodem.so"
    fi
}

build_feig() {   # <dir>
    mkdir -p "$1"
    if [ ! -f "$1/libFEISC.so" ] || [ "$HERE/feigsim.c" -nt "$1/libFEISC.so" ]; then
        cc -shared -fPIC -o "$1/libFEISC.so.tmp" "$HERE/feigsim.c"
        mv -f "$1/libFEISC.so.tmp" "$1/libFEISC.so"
    fi
    cp -f "$1/libFEISC.so" "$1/libFEUSB.so"
}

start_one() {    # <name> <port> <script> <args...>
    local name=$1 port=$2 script=$3; shift 3
    local link="$WORK/COM$port"
    rm -f "$link"
    # socat owns the pty; the simulator is its EXEC peer on stdin/stdout (stderr -> log).
    local exe="$PY -B -u $HERE/$script --link $link --events $EVENTS --idle-timeout $TIMEOUT"
    exe="$exe --ready $STATE/$name.ready"
    rm -f "$STATE/$name.ready"
    [ $# -gt 0 ] && exe="$exe $*"
    env -u LD_PRELOAD -u FAKEMODEM_EVENTS setsid socat "PTY,link=$link,raw,echo=0" "EXEC:$exe" \
        >"$STATE/$name.log" 2>&1 </dev/null &
    echo $! >>"$STATE/pids"
    for _ in $(seq 200); do [ -L "$link" ] && [ -f "$STATE/$name.ready" ] && return 0; sleep 0.05; done
    echo "devices.sh: $link or its simulator did not come up (see $STATE/$name.log)" >&2
    exit 1
}

stop_all() {     # <workdir>
    local state="$1/.devices" pid l
    if [ -f "$state/pids" ]; then
        while read -r pid; do
            # socat was started with setsid: its process group holds socat and the simulator.
            if [ -n "$pid" ]; then kill -- "-$pid" 2>/dev/null || true; fi
        done <"$state/pids"
        : >"$state/pids"
    fi
    for l in "$1"/COM*; do if [ -L "$l" ]; then rm -f "$l"; fi; done
}

cmd=${1:-}; shift || true
case "$cmd" in
start)
    WORK="$(mkdir -p "${1:?workdir}" && cd "$1" && pwd)"; shift
    STATE="$WORK/.devices"; EVENTS="$WORK/.devices/events"
    BOX_PORT=7; ALDAZA_PORT=8; TIMEOUT=300; BOX=1; ALDAZA=1; BOX_ARGS=""; ALDAZA_ARGS=""
    while [ $# -gt 0 ]; do
        case "$1" in
            --box-port) BOX_PORT=$2; shift ;;
            --aldaza-port) ALDAZA_PORT=$2; shift ;;
            --timeout) TIMEOUT=$2; shift ;;
            --no-box) BOX=0 ;;
            --no-aldaza) ALDAZA=0 ;;
            --box-args) BOX_ARGS=$2; shift ;;
            --aldaza-args) ALDAZA_ARGS=$2; shift ;;
            *) echo "devices.sh: unknown option $1" >&2; exit 2 ;;
        esac
        shift
    done
    stop_all "$WORK"
    mkdir -p "$STATE"; : >"$EVENTS"; : >"$STATE/pids"
    build_shim "$STATE"
    [ "$BOX" = 1 ] && start_one box "$BOX_PORT" boxsim.py $BOX_ARGS
    [ "$ALDAZA" = 1 ] && start_one aldaza "$ALDAZA_PORT" aldazasim.py $ALDAZA_ARGS
    printf 'LD_PRELOAD=%s\nFAKEMODEM_EVENTS=%s\n' "$STATE/libfakemodem.so" "$EVENTS" | tee "$WORK/devices.env"
    ;;
stop)
    WORK="$(cd "${1:?workdir}" && pwd)"
    stop_all "$WORK"
    ;;
build) build_shim "${1:?dir}"; echo "$(cd "$1" && pwd)/libfakemodem.so" ;;
feig) build_feig "${1:?dir}"; echo "$(cd "$1" && pwd)/libFEUSB.so $(cd "$1" && pwd)/libFEISC.so" ;;
testhost)
    # For a test project's output dir: the shim, the Feig libraries and devices.runsettings,
    # which gives the test host LD_PRELOAD (dotnet test --settings, or VSTestSetting).
    D="$(mkdir -p "${1:?dir}" && cd "$1" && pwd)"
    build_shim "$D"; build_feig "$D"
    mkdir -p "$D/devices"     # a copy of the stand-ins, so tests find devices/devices.sh beside them
    cp -f "$HERE"/devices.sh "$HERE"/*.py "$HERE"/*.c "$D/devices/"
    printf '<RunSettings>\n  <RunConfiguration>\n    <EnvironmentVariables>\n      <LD_PRELOAD>%s</LD_PRELOAD>\n    </EnvironmentVariables>\n  </RunConfiguration>\n</RunSettings>\n' \
        "$D/libfakemodem.so" >"$D/devices.runsettings.tmp"
    mv -f "$D/devices.runsettings.tmp" "$D/devices.runsettings"
    echo "$D/devices.runsettings"
    ;;
*) sed -n '2,15p' "$0" >&2; exit 2 ;;
esac
