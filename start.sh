#!/usr/bin/env bash
# Starts the stand-in measurement application on a loopback port and the Excel stand-in with the
# add-in (under Xvfb when there is no display). Build first: dotnet build ObmeVo.sln
cd "$(dirname "$0")"
port=${PORT:-18080}
dotnet stubs/Inspector/Server/bin/Debug/net10.0/InspectorStandIn.dll --port "$port" --data stubs/Inspector/Server/data/inspector-data.json --instance-ports &
server=$!
trap 'kill $server' EXIT
export INSPECTOR_STANDIN_URL=http://127.0.0.1:$port/ MONO_IOMAP=all
run=(mono stubs/Excel/bin/Debug/net48/ExcelStandIn.exe MiroRel/bin/Debug/net48/ObmeVoForExcel_Inspector.dna "$@")
if [ -n "$DISPLAY" ]; then "${run[@]}"; else xvfb-run -a -s "-screen 0 1280x800x24" "${run[@]}"; fi
