#!/usr/bin/env bash
# Builds the plug-in and starts the example host on it: each line typed is a command.
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
dotnet build stubs/ExampleHost/ExampleHost.csproj -nologo -v q >&2
export MONO_IOMAP=all
exec xvfb-run -a mono out/plugin/ExampleHost.exe
