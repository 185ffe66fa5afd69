#!/usr/bin/env bash
# Installs what the build, the tests and the example host need on a clean Debian machine:
# Mono (runs the net48 assemblies and Windows Forms) and Xvfb (a display for the windows).
set -e
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth >/dev/null
fi
