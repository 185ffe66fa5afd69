#!/usr/bin/env bash
# Builds everything and runs the xunit tests under Mono inside Xvfb; prints the test counts.
set -eo pipefail
cd "$(dirname "$0")/.."
scripts/setup.sh
dotnet build tests/ZWToolbox.Tests.csproj -nologo -v q
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
export MONO_IOMAP=all
xvfb-run -a mono "$runner" out/tests/ZWToolbox.Tests.dll -noshadow -parallel none -xml out/tests/results.xml | tee out/tests/log.txt
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("out/tests/results.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
raise SystemExit(0 if a.get("failed") == "0" and a.get("errors", "0") == "0" and int(a.get("total")) > 0 else 1)
PY
